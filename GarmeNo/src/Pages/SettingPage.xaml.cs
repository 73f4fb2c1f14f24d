/*
 * Shows the signed-in user's name, email, store and profile photo from Settings, and shows either
 * a sign-out grid or a sign-in grid depending on whether an access token is stored. OnAppearing
 * refreshes both, the tap handler signs out, and LoggedIn forces that refresh on Android.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.ViewModels;
using Xamarin.Essentials;
using GarmeNo.Resources;
using GarmeNo.Helpers;
using GarmeNo.DataAccess;
using System.Net.Http;
using Plugin.Settings.Abstractions;
using GarmeNo.Services;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : SettingPageXaml
    {
        /// <summary>
        /// Set by OnDisappearing and never reset, so LoggedIn forces a refresh only until the page
        /// first disappears.
        /// </summary>
        private bool isDisAppearCalledEver = false;
        public SettingPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetGridVisiblity();
            SetUserData();
        }

        private void SetUserData()
        {
            NameLabel.Text = Settings.FullName;
            EmailLabel.Text = Settings.CurrentUserEmail;
            StoreNameLabel.Text = Settings.TenantName;
            // The photo URL is built from the stored tenant and profile ids.
            ProfilePicture.Source = new Uri($"https://iPadV31.pos-backend.example/Profile/GetUserProfilePicture?size=240&tenantId={Settings.TenantId}&id={Settings.CurrentUserProfileId}");
        }

        /// <summary>
        /// A non-empty access token forces isLogin to true; with an empty token the sign-in grid
        /// shows and the sign-out grid hides.
        /// </summary>
        private void SetGridVisiblity(bool isLogin = false)
        {
            if (!string.IsNullOrEmpty(Settings.AccessToken))
                isLogin = true;

            if (isLogin)
            {
                SignoutGrid.IsVisible = isLogin;
                SigInGrid.IsVisible = !isLogin;
            }
            else
            {
                SignoutGrid.IsVisible = isLogin;
                SigInGrid.IsVisible = !isLogin;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The token must be cleared before SetGridVisiblity runs so that it shows the sign-in
            // grid.
            Settings.AccessToken = "";
            DatabaseSqlite.Instance.DeleteAllRecords();
            SetGridVisiblity();
        }

        protected override void OnDisappearing()
        {
            isDisAppearCalledEver = true;
            base.OnDisappearing();
        }

        public void LoggedIn()
        {
            // On Android, before any disappearance, OnAppearing may not fire after sign-in, so it
            // is called by hand here to refresh the grids, labels and photo.
            if (Device.RuntimePlatform == Device.Android && !isDisAppearCalledEver)
            {
                OnAppearing();
                ViewModel.OnAppearing();
            }
        }
    }
}
