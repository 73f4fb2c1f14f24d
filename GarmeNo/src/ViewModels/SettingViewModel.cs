using System;
using System.Windows.Input;
using GarmeNo.Pages;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    /// <summary>
    /// Backs the account tab; the page itself shows the signed-in user and signs out.
    /// </summary>
    public class SettingViewModel : ViewModel
    {
        public ICommand LoginCommand { get; private set; }

        public SettingViewModel()
        {
            LoginCommand = new Command(Login);
        }

        /// <summary>
        /// Opens the store-name page modally only while a connection is present.
        /// </summary>
        private async void Login()
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new StoreNamePage()));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
