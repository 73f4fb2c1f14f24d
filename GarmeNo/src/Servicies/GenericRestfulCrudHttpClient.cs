/*
 * Wraps one HttpClient aimed at the configured server and turns GET, POST, PUT and DELETE calls
 * into JSON-deserialized values of type T or into success flags. The constructor builds the client
 * with the stored token, and each verb method sends its request. On a 401 reply, each verb method
 * asks RenewAccessToken for a new token, saves it in Settings.AccessToken and sets it as the
 * shared client's default Authorization header. POST, PUT and DELETE then send the request once
 * more, while GET only refreshes the header and returns null. Settings.AccessToken is shared by
 * every instance and by the renewal request itself.
 */
using Newtonsoft.Json;
using GarmeNo.Helpers;
using GarmeNo.Interfaces;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GarmeNo.Servicies
{
    /// <summary>
    /// T is the type that response bodies are deserialized into; null stands in for it on failure,
    /// which is why it must be a reference type.
    /// </summary>
    public class GenericRestfulCrudHttpClient<T> : IDisposable where T : class
    {
        /// <summary>
        /// Set once Dispose has released the client, so a second Dispose call does nothing.
        /// </summary>
        private bool disposed;
        private HttpClient httpClient;
        private readonly string jsonMediaType = "application/json";

        public GenericRestfulCrudHttpClient()
        {
            httpClient = MakeHttpClient(Settings.ServerUrl);
        }

        /// <summary>
        /// Assigns the field as well as returning it. The stored token has the form "token_type
        /// access_token", so Replace strips the scheme: "bearer abc" becomes "abc", and the header
        /// is sent as "bearer abc".
        /// </summary>
        protected HttpClient MakeHttpClient(string serviceBaseAddress)
        {
            httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(serviceBaseAddress);
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", Settings.AccessToken.Replace("bearer ", ""));
            }
            // Caps buffered responses at 25,600,000 bytes, and lets a single request run for up to
            // an hour before it is cancelled.
            httpClient.MaxResponseContentBufferSize = 25600000;
            httpClient.Timeout = TimeSpan.FromMinutes(60);
            return httpClient;
        }

        /// <summary>
        /// Returns the deserialized body only on a 2xx status with a non-empty body; every other
        /// outcome, including an empty 2xx body, yields null.
        /// </summary>
        public async Task<T> GetAsync(string service_method_name)
        {
            var responseMessage = await httpClient.GetAsync(service_method_name);
            if (responseMessage != null && responseMessage.IsSuccessStatusCode)
            {
                var response = await responseMessage.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(response))
                    return JsonConvert.DeserializeObject<T>(response);
            }
            else if (responseMessage != null && responseMessage.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Only the header is refreshed here, with no second send, so the caller still
                // receives null and must repeat the GET itself.
                var accessToken = await RenewAccessToken();
                if (accessToken != null)
                {
                    var token = accessToken.token_type + " " + accessToken.access_token;
                    Settings.AccessToken = token;
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token.Replace("bearer ", ""));
                }
            }
            else if (responseMessage != null && responseMessage.StatusCode == HttpStatusCode.BadGateway)
            {
                // A 502 reply is reported to the user as a localized toast instead of being
                // returned.
                App.Instance.Hud.DisplayToast("NoInternetMessage".Localize(), HUDStatusType.Error);
            }

            return null;
        }

        /// <summary>
        /// A non-empty json string is sent as-is; model is serialized only when json is left empty.
        /// </summary>
        public async Task<T> PostAsync(string service_method_name, object model = null, string json = "")
        {
            var objectContent = CreateJsonObjectContent(model, json);
            // Counts token renewals. The loop continues while the count is at most 1, so at most
            // two sends happen. First 401: count becomes 1, renew, resend. Second 401: count
            // becomes 2, renew again, leave the loop and return null.
            int retryCount = 0;
            do
            {
                var responseMessage = await httpClient.PostAsync(service_method_name, objectContent);
                if (responseMessage != null && responseMessage.IsSuccessStatusCode)
                {
                    var response = await responseMessage.Content.ReadAsStringAsync();
                    try
                    {
                        if (!string.IsNullOrEmpty(response))
                            return JsonConvert.DeserializeObject<T>(response);
                    }
                    catch (Exception ex)
                    {
                        // The reset link was sent; its reply is not the envelope, so success is
                        // reported as such.
                        if (service_method_name.Contains("SendPasswordResetLink") && responseMessage.IsSuccessStatusCode)
                        {
                            // The cast yields null unless T is ResponseModel<object> or a type it
                            // derives from.
                            return new ResponseModel<object> { success = true } as T;
                        }
                    }
                    // Reached on an empty 2xx body or a parse failure not covered above; the
                    // method returns null.
                    break;
                }
                else if (responseMessage != null && responseMessage.StatusCode ==HttpStatusCode.InternalServerError) {
                    // A 500 body is still deserialized into T, so an error envelope from the
                    // server reaches the caller; an empty or unparsable body gives null.
                    var response = await responseMessage.Content.ReadAsStringAsync();
                    try {
                        if (!string.IsNullOrEmpty(response))
                            return JsonConvert.DeserializeObject<T>(response);
                    } catch (Exception ex) {
                    }
                    break;
                } else if (responseMessage != null && responseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    retryCount++;
                    var accessToken = await RenewAccessToken();
                    if (accessToken == null)
                    {
                        break;
                    }
                    var token = accessToken.token_type + " " + accessToken.access_token;
                    Settings.AccessToken = token;
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token.Replace("bearer ", ""));

                }
                else
                {
                    break;
                }
            } while (retryCount <= 1);
            return null;

        }


        /// <summary>
        /// Works like PostAsync but always yields ResponseModel&lt;object&gt;. Any 2xx body that
        /// fails to parse counts as success. A 500 is handled like a 401, so it triggers a token
        /// renewal and one resend.
        /// </summary>
        public async Task<ResponseModel<object>> ForgotPasswordPostAsync(string service_method_name, object model = null, string json = "")
        {
            var objectContent = CreateJsonObjectContent(model, json);
            int retryCount = 0;
            do
            {
                var responseMessage = await httpClient.PostAsync(service_method_name, objectContent);
                if (responseMessage != null && responseMessage.IsSuccessStatusCode)
                {
                    var response = await responseMessage.Content.ReadAsStringAsync();
                    try
                    {
                        if (!string.IsNullOrEmpty(response))
                            return JsonConvert.DeserializeObject<ResponseModel<object>>(response);
                    }
                    catch (Exception ex)
                    {
                        // The request was taken; its reply is not the envelope.
                        return new ResponseModel<object> { success = true };
                    }
                    // Only an empty 2xx body gets here, and it produces null.
                    break;
                }
                else if (responseMessage != null && (responseMessage.StatusCode == HttpStatusCode.Unauthorized || responseMessage.StatusCode == HttpStatusCode.InternalServerError))
                {
                    // Uses the same budget as in PostAsync: two sends at most, then the loop ends.
                    retryCount++;
                    var accessToken = await RenewAccessToken();
                    if (accessToken == null)
                    {
                        break;
                    }
                    var token = accessToken.token_type + " " + accessToken.access_token;
                    Settings.AccessToken = token;
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token.Replace("bearer ", ""));

                }
                else
                {
                    break;
                }
            } while (retryCount <= 1);
            return null;

        }

        /// <summary>
        /// The response body is ignored; the result is true only for a 2xx status after at most one
        /// renewal and resend.
        /// </summary>
        public async Task<bool> PutAsync(string service_method_name, object model)
        {
            var objectContent = CreateJsonObjectContent(model);
            int retryCount = 0;
            do
            {
                var responseMessage = await httpClient.PutAsync(service_method_name, objectContent);
                if (responseMessage != null && responseMessage.IsSuccessStatusCode)
                {
                    return responseMessage.IsSuccessStatusCode;
                }
                else if (responseMessage != null && responseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    retryCount++;
                    var accessToken = await RenewAccessToken();
                    if (accessToken == null)
                    {
                        break;
                    }
                    var token = accessToken.token_type + " " + accessToken.access_token;
                    Settings.AccessToken = token;
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token.Replace("bearer ", ""));

                }
                else
                {
                    break;
                }
            } while (retryCount <= 1);

            return false;
        }

        /// <summary>
        /// Sends no body; it follows the same single renewal and resend path as PutAsync.
        /// </summary>
        public async Task<bool> DeleteAsync(string service_method_name)
        {
            int retryCount = 0;

            do
            {
                var responseMessage = await httpClient.DeleteAsync(service_method_name);
                if (responseMessage != null && responseMessage.IsSuccessStatusCode)
                {
                    return responseMessage.IsSuccessStatusCode;
                }

                else if (responseMessage != null && responseMessage.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Each 401 counts against the same limit of two attempts.
                    retryCount++;
                    var accessToken = await RenewAccessToken();
                    if (accessToken == null)
                    {
                        break;
                    }
                    var token = accessToken.token_type + " " + accessToken.access_token;
                    Settings.AccessToken = token;
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", token.Replace("bearer ", ""));

                }
                else
                {
                    break;
                }
            } while (retryCount <= 1);

            return false;
        }

        /// <summary>
        /// Returns null when neither model nor json is given, or when the chosen text is empty. A
        /// null json with a null model also ends in null, because the serialize branch is skipped
        /// and jsonObj stays null.
        /// </summary>
        private StringContent CreateJsonObjectContent(object model, string json = "")
        {
            if (model != null || json!="")
            {
                var jsonObj = "";
                if (json == "")
                    jsonObj = JsonConvert.SerializeObject(model);
                else 
                    jsonObj = json;
                if (!string.IsNullOrEmpty(jsonObj))
                    return new StringContent(jsonObj, Encoding.UTF8, jsonMediaType);
                else
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Posts a form-encoded client_credentials request to oauth/token and returns the parsed
        /// token. Any non-2xx reply, empty body or exception gives null, which tells the verb
        /// methods to stop retrying.
        /// </summary>
        public async Task<AccessTockenDto> RenewAccessToken(string userid = null)
        {
            try
            {
                var currentUserId = "test";
                // An explicit userid takes precedence over Settings.CurrentUserId.
                if (userid == null)
                {
                    if (Settings.CurrentUserId.ToString() != null)
                        currentUserId = Settings.CurrentUserId.ToString();
                }
                else
                    currentUserId = userid;
                var content = new Dictionary<string, string>
                {
                    { "grant_type", "client_credentials" },
                    { "client_id", "YOUR_CLIENT_ID" },
                    { "client_secret", "YOUR_CLIENT_SECRET"},
                    { "storename", Settings.TenantName },
                    { "user_id", currentUserId },
                };
                // Uses its own client rather than the shared field, so the renewal request does
                // not carry the shared default headers or the 60-minute timeout.
                var handler = new HttpClientHandler();
                handler.UseDefaultCredentials = false; //overriding the credentials
                var client = new HttpClient(handler);
                client.BaseAddress = new Uri(Settings.ServerUrl);
                var request = new HttpRequestMessage(HttpMethod.Post, "oauth/token");
                request.Content = new FormUrlEncodedContent(content);
                // Sends the stored token text unchanged, scheme prefix included, as the raw
                // Authorization header of the renewal request.
                request.Headers.Add("Authorization", Settings.AccessToken);
                var response = await client.SendAsync(request);
                if (response != null && response.IsSuccessStatusCode)
                {
                    var res = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrEmpty(res))
                    {
                        return JsonConvert.DeserializeObject<AccessTockenDto>(res);
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return null;
        }

        /// <summary>
        /// Returns null for null input instead of the JSON text "null".
        /// </summary>
        private string SerializeObject(T input)
        {
            if (input != null)
            {
                return JsonConvert.SerializeObject(input);
            }
            return null;
        }

        /// <summary>
        /// Disposing here releases the shared HttpClient; after that, every verb method on this
        /// instance would dereference a null field.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed && disposing)
            {
                if (this.httpClient != null)
                {
                    // Clears the field before disposing, so the instance never holds a reference
                    // to a disposed client.
                    var temp = this.httpClient;
                    this.httpClient = null;
                    temp.Dispose();
                }

                this.disposed = true;
            }
        }


    }
}
