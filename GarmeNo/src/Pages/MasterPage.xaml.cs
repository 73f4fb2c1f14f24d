/*
 * Drawer page that shows the signed-in user's full name, email and user name from Settings and
 * signs the user out on request.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.Helpers;
using GarmeNo.DataAccess;
using GarmeNo.Resources;
using GarmeNo.ViewModels;

namespace GarmeNo.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterPage : ContentPage
	{		
		public MasterPage()
		{
			InitializeComponent();
			lblName.Text = Settings.FullName;
            lblEmail.Text = Settings.CurrentUserEmail;
            lblUserName.Text = Settings.UserName;
            // When lblSignOut raises ShowPage, the stored access token is cleared, the shared
            // SQLite instance is set to null, and the app's root page is replaced by a fresh
            // MainPage in a NavigationPage, so this drawer and its shell are dropped.
            lblSignOut.ShowPage += () =>
                {
                    Settings.AccessToken = "";
                    GarmeNo.DataAccess.DatabaseSqlite.Instance = null;
                    App.Instance.MainPage = new NavigationPage(new MainPage())
                    {
                        BarBackgroundColor = Colors.BarBackgroundColor,
                        BarTextColor = Color.White
                    };
                };
		}
	}
}
