/*
 * Sign-up page whose send handler awaits the view model's SendInfo and leaves the page only when
 * it returns true.
 */
using System;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupPage : SignupPageXaml
    {
        public SignupPage()
        {
            InitializeComponent();
        }

        async void OnSendClicked(object sender, EventArgs e)
        {
            if (await ViewModel.SendInfo())
            {
                // Pops when the page was pushed onto a stack, otherwise closes the modal.
                if (Navigation.NavigationStack.Count > 1)
                    await Navigation.PopAsync();
                else
                    await Navigation.PopModalAsync();
            }
        }
    }
}
