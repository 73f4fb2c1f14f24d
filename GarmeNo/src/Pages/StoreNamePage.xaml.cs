/*
 * Takes a store web address from the view model and opens sign-in with it, shows a localized
 * warning when the address is empty, or opens sign-up on tap.
 */
using GarmeNo.Helpers;
using GarmeNo.Resources;
using System;
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    public partial class StoreNamePage : StoreNamePageXaml
    {
        public StoreNamePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            // Only null or empty is rejected, so a whitespace-only address still reaches sign-in.
            if (!string.IsNullOrEmpty(ViewModel.StoreWebAddress))
            {
                await Navigation.PushAsync(new SignInPage(ViewModel.StoreWebAddress));
            }
            else
            {
                // The alert is raised on the application's main page rather than on this page.
                await Application.Current.MainPage.DisplayAlert("Warning_Title".Localize(), "StoreName_EmptyMessage".Localize(), "Ok_Text".Localize());
            }
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e) => await Navigation.PushAsync(new SignupPage());
    }
}
