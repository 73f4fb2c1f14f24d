/*
 * Loads the page's XAML layout and pushes a new SignInPage whenever lblSignIn raises ShowPage.
 */
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    public partial class RegisterVendPage : ContentPage
    {
        public RegisterVendPage()
        {
            InitializeComponent();

            // Subscribing here must follow InitializeComponent, which creates lblSignIn from the
            // XAML.
            lblSignIn.ShowPage += () =>
            {
                Navigation.PushAsync(new SignInPage());
            };
        }
    }
}
