/*
 * Wraps account calls to the server. AccountRepository checks connectivity and forwards each
 * request to AccountServices. An offline or failing call becomes a message to the user and a null
 * result. AccountServices posts each request body through a new GenericRestfulCrudHttpClient,
 * which is disposed after the post completes.
 */
using System;

using System.Threading.Tasks;
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Interfaces;
using GarmeNo.Models;
using GarmeNo.Models.Account;

using Xamarin.Forms;
using GarmeNo.Models.Common;

namespace GarmeNo.Servicies
{
  public class AccountRepository
  {
    AccountServices service;

    public AccountRepository()
    {
      service = new AccountServices();
    }

    /// <summary>
    /// Unlike the other two methods, Login reports problems with a modal alert on the current main
    /// page and waits for it to close before returning null. It does not track the exception.
    /// </summary>
    public async Task<ResponseModel<string>> Login(LoginModel loginmodel)
    {
      try
      {
        // Connectivity is checked before any request, so when offline no HTTP call is made and the
        // caller receives null after the alert.
        if (CrossConnectivity.Current.IsConnected == true)
        {
          return await service.Login(loginmodel);
        }
        else
        {
          await Application.Current.MainPage.DisplayAlert("Internet Connectivity", LanguageExtension.Localize("NoInternetMessage"), LanguageExtension.Localize("Ok_Text"));
        }
      }
      catch (Exception)
      {
        await Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("SomethingWrong"), LanguageExtension.Localize("Ok_Text"));
      }

      return null;
    }

    /// <summary>
    /// A null return means offline or failed. Callers must tell this apart from a server response
    /// whose own success flag is false.
    /// </summary>
    public async Task<ResponseModel<object>> SendPasswordResetLink(SendPasswordResetLinkModel input)
    {
      try
      {
        if (CrossConnectivity.Current.IsConnected)
        {
          return await service.SendPasswordResetLink(input);
        }
        else
        {
          App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
        }
      }
      catch (Exception ex)
      {
        ex.Track();
        App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
      }
      return null;
    }
    
    /// <summary>
    /// Gives the same results as SendPasswordResetLink but uses one exit: result stays null unless
    /// the service call returns normally.
    /// </summary>
    public async Task<ResponseModel<object>> SendInfotoSupport(GetInTouchRequest input)
    {
      ResponseModel<object> result = null;
      try
      {
        if (CrossConnectivity.Current.IsConnected)
        {
          result = await service.SendInfotoSupport(input);
        }
        else
        {
          App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
        }
      }
      catch (Exception ex)
      {
        ex.Track();
        App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
      }
      return result;
    }


  }

  public class AccountServices
  {
    public async Task<ResponseModel<string>> Login(LoginModel user)
    {
      // The await sits inside the using block, so the client is disposed only after the post has
      // finished.
      using (var client = new GenericRestfulCrudHttpClient<ResponseModel<string>>())
      {
        return await client.PostAsync("/api/Account", user, "");
      }
    }

    public async Task<ResponseModel<object>> SendPasswordResetLink(SendPasswordResetLinkModel input)
    {
      using (var client = new GenericRestfulCrudHttpClient<ResponseModel<object>>())
      {
        // This path has no /api prefix, unlike the other two endpoints; all three pass an empty
        // string as the third argument.
        return await client.PostAsync("/Account/SendPasswordResetLink", input, "");
      }
    }

    public async Task<ResponseModel<object>> SendInfotoSupport(GetInTouchRequest input)
    {
      using (var client = new GenericRestfulCrudHttpClient<ResponseModel<object>>())
      {
        return await client.PostAsync("/api/services/app/shop/SendEmailToZohoSupport", input, "");
      }
    }
  }
}
