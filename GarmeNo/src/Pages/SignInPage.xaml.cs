/*
 * Code-behind for a sign-in page that builds its XAML view, can set the view model's store web
 * address, and opens a forgot-password page modally for that address.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GarmeNo.Resources;
using GarmeNo.Helpers;

using System.Net.Http;
using Newtonsoft.Json;
using GarmeNo.Models;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : SignInPageXaml
    {
        public SignInPage()
        {
            InitializeComponent();
        }

        public SignInPage(string storeName)
        {
            InitializeComponent();
            ViewModel.StoreWebAddress = storeName;
        }

        void OnNextTapped(object sender, object args)
        {

        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Passes the current store address on, so the forgot-password page works against the
            // same store.
            await Navigation.PushModalAsync(new ForgotPasswordPage(ViewModel.StoreWebAddress));
        }
    }
}
