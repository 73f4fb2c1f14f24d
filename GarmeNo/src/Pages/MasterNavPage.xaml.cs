/*
 * Sets up the app's master–detail shell, with MainPage wrapped in a NavigationPage as the detail
 * pane and the bar coloured green with blue text.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.Resources;

namespace GarmeNo.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterNavPage : MasterDetailPage
	{
		public MasterNavPage()
		{
			InitializeComponent();
			Detail = new NavigationPage(new MainPage())
			{
				BarBackgroundColor = Colors.Green,
				BarTextColor = Color.Blue
			};
		}
	}
}
