/*
 * Backs the sign-in screen: the three bound fields feed LoginCommand, which runs the static Login
 * while the view model is marked busy. Login checks the inputs, picks the server from the store
 * name and sends the credentials. On success it saves the token and tenant, wipes local records if
 * the store changed, and loads the user and subscription into Settings. It then replaces the
 * cached outlets, tells each home tab that a user has logged in, and closes the modal. Every
 * failure path shows an alert or logs the exception and leaves the sign-in page open.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using GarmeNo.Helpers;
using GarmeNo.Models;
using GarmeNo.Models.Account;
using GarmeNo.Models.Common;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Product;
using GarmeNo.Pages;
using GarmeNo.Servicies;
using GarmeNo.Servicies.Stock;
using GarmeNo.Services;
using GarmeNo.Services.Outlet;
using GarmeNo.Services.Product;
using GarmeNo.Services.User;
using GarmeNo.DataAccess;
using GarmeNo.Services.Subscription;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
	public class SignInViewModel : ViewModel
	{
		string _storeWebAddress { get; set; }
		string _email { get; set; }
		string _password { get; set; }

		/// <summary>
		/// The setters pass the property name as a literal string, so it must match the property
		/// for bindings to refresh.
		/// </summary>
		public string StoreWebAddress { get { return _storeWebAddress; } set { _storeWebAddress = value;OnPropertyChanged("StoreWebAddress"); } }
		public string Email { get { return _email; } set { _email = value;OnPropertyChanged("Email"); } }
		public string Password { get { return _password; } set { _password = value;OnPropertyChanged("Password"); } }

        public ICommand LoginCommand { get; }
        public ICommand CloseCommand { get; }
        public SignInViewModel()
        {
            // Popping the modal assumes this page was pushed modally over App.Instance.MainPage.
            CloseCommand = new Command(async () =>
            {
                await App.Instance.MainPage.Navigation.PopModalAsync();
            });
            LoginCommand = new Command(async () =>
            {
                // The using block disposes the Busy object when Login finishes or throws.
                using (new Busy(this, true))
                {
                    await Login(StoreWebAddress,Email, Password);
                }
            });
        }

        /// <summary>
        /// The three inputs are checked in order, and the first blank one shows a warning and
        /// returns before any network call.
        /// </summary>
        public static async Task Login(string StoreWebAddress,string Email, string Password)
        {
            // IsNullOrWhiteSpace also rejects empty strings, so a value such as "   " counts as
            // missing.
            if (string.IsNullOrEmpty(StoreWebAddress) || string.IsNullOrWhiteSpace(StoreWebAddress))
            {
                await Application.Current.MainPage.DisplayAlert("Warning_Title".Localize(), "StoreName_EmptyMessage".Localize(), "Ok_Text".Localize());
                return ;
            }
            if (string.IsNullOrEmpty(Email) || string.IsNullOrWhiteSpace(Email))
            {
                await Application.Current.MainPage.DisplayAlert("Warning_Title".Localize(), "Email_EmptyMessage".Localize(), "Ok_Text".Localize());
                return ;
            }
            if (string.IsNullOrEmpty(Password) || string.IsNullOrWhiteSpace(Password))
            {
                await Application.Current.MainPage.DisplayAlert("Warning_Title".Localize(), "Please enter password!", "Ok_Text".Localize());
                return ;
            }

            LoginModel Login = new LoginModel
            {
                TenancyName = StoreWebAddress,
                UsernameOrEmailAddress = Email,
                Password = Password
            };

            // Starts as a failure with a generic message, and the repository result then replaces
            // it.
            ResponseModel<string> Response = new ResponseModel<string>
            {
                success = false,
                error = new Error()
                {
                    message = "Something went wrong"
                }
            };
            try
            {


                // This writes Settings.ServerUrl and AppEnvironment from the store name before the
                // login request is built.
                SelectServer(StoreWebAddress);

                var accountRepository = new AccountRepository();
                Response = await accountRepository.Login(Login);
                if (Response != null)
                {
                    if (Response.success)
                    {
						// A different trimmed store name clears every local SQLite record, so data
						// cached for the previous store does not remain.
						if (StoreWebAddress.Trim() != Settings.TenantName)
						{
							GarmeNo.DataAccess.DatabaseSqlite.Instance.DeleteAllRecords();
						}
						
						// The token is stored with a "bearer " prefix, so a result of "abc" is
						// saved as "bearer abc".
						Settings.AccessToken = "bearer " + Response.result;
						Settings.TenantName = StoreWebAddress.Trim();

                        //Load current user
                        var Users = new UserRepository();
						UserListDto UserDetail = await Users.DownloadUserByUsernameOrEmailId(Email);
						// If the user lookup fails, the method returns silently, with the token
						// and tenant already saved and the modal still open.
						if (UserDetail == null || UserDetail.Id < 1 || string.IsNullOrEmpty(UserDetail.EmailAddress))
						{
							return;
						}

						// checked subscription
						var SubscriptionApi = new SubscriptionRepository();
						SubscriptionDto Subscription = await SubscriptionApi.GetSubscriptionDetail();

						// An expired subscription stops the sign-in before any user details or
						// outlets are saved.
						if (await Subscription.IsExpired(true))
						{
							await Application.Current.MainPage.DisplayAlert("Error_Title".Localize(), "Sorry, looks like your subscription is expired.", "Ok_Text".Localize());
							return;
						}

                        Settings.TenantName = StoreWebAddress.Trim();
						Settings.CurrentUserEmail = UserDetail.EmailAddress;
						Settings.FullName = UserDetail.FullName;
						Settings.UserName = UserDetail.UserName;
						// Resets outlet and register selection to defaults (outlet 1 with an empty
						// name, register -1) so a selection from an earlier session is not carried
						// over.
						Settings.SelectedOutletId = 1;
						Settings.SelectedOutletName = string.Empty;
						Settings.CurrentRegisterId = -1;
						Settings.TenantId = Subscription.TenantId;

                        //Load Outlets
                        await GetOutlet();



                        // The casts expect MainPage to be a HomePage whose first four tabs are
                        // NavigationPages rooted at the stock take, receive, add product and
                        // settings pages, in that order.
                        var tabs = (App.Instance.MainPage as HomePage).Children;
                        //Get stock count screen
                        ((tabs[0] as NavigationPage).RootPage as StockTakgePage).LoggedIn();
                        //Receive page screen
                        ((tabs[1] as NavigationPage).RootPage as ReceivePage).LoggedIn();
                        //Add Product Page
                        ((tabs[2] as NavigationPage).RootPage as AddProductPage).LoggedIn();
                        ((tabs[3] as NavigationPage).RootPage as SettingPage).LoggedIn();
                        // The modal closes only after every tab has been told about the login.
                        await App.Instance.MainPage.Navigation.PopModalAsync();
                        return;
                    }
                    else
                    {
                        if (Response.error != null)
                        {
                            // The server's error details are shown as the alert body.
                            await Application.Current.MainPage.DisplayAlert("Error_Title".Localize(), Response.error.details, "Ok_Text".Localize());
                            return;
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error_Title".Localize(), "Something went wrong", "Ok_Text".Localize());
                            return ;
                        }
                            
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error_Title".Localize(), "Something went wrong", "Ok_Text".Localize());
                    return ;
                }
               
            }catch (Exception exp)
            {
                // Any exception is tracked and then swallowed, so the user sees no alert and stays
                // on the sign-in page.
                exp.Track();
                return ;
            }
            finally{
                Login = null;
                Response = null;
            }


        }
   
        /// <summary>
        /// Chooses the server and environment for a store name; sign-in and the password reset
        /// both send to the server it picks.
        /// </summary>
        public static void SelectServer(string storeName)
        {
            // The prefixes are compared case-insensitively and in order; for example "storetest01"
            // selects environment 1. Any name matching none of them gets environment 0.
            if (storeName.StartsWith("StoreTest", StringComparison.OrdinalIgnoreCase))
            {
                Settings.AppEnvironment = 1;

                Settings.ServerUrl = "https://get.storefront.example";

            }
            else if (storeName.StartsWith("StoreStagingTest", StringComparison.OrdinalIgnoreCase))
            {
                Settings.AppEnvironment = 2;
                Settings.ServerUrl = "https://my.staging.example:82/";
            }
            else if (storeName.StartsWith("StoreLocalTest", StringComparison.OrdinalIgnoreCase))
            {
                Settings.AppEnvironment = 3;
                Settings.ServerUrl = "http://192.168.1.19/";
            }
            else
            {
                Settings.AppEnvironment = 0;
                Settings.ServerUrl = "https://ipadv31.storefront.example";

            }
        }

        /// <summary>
        /// Outlets are fetched from the server, and the local table is cleared and refilled only
        /// when the response has at least one item, so an empty list keeps the existing cached
        /// outlets.
        /// </summary>
        static async Task GetOutlet()
        {
            var Service = new StockService();
            OutletRoot OutletResponse = new OutletRoot();
            var outletDatabase = new OutletDatabaseServices();
            OutletResponse = await Service.GetOutlets();
            if (OutletResponse.result.items.Count > 0)
            {
                await outletDatabase.ClearAsync();
                await outletDatabase.SaveItemListAsync(new ObservableCollection<OutletDto>(OutletResponse.result.items));
            }
        }
    }
}
