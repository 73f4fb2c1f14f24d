using GarmeNo.Resources;
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    /// <summary>
    /// The start page: one tab each for stock counts, receiving, adding products and the account.
    /// SignInViewModel reaches the tabs by position, so the order stays as it is.
    /// </summary>
    public class HomePage : TabbedPage
    {
        public HomePage()
        {
            Children.Add(Tab(new StockTakgePage(), "Inventory"));
            Children.Add(Tab(new ReceivePage(), "Receive"));
            Children.Add(Tab(new AddProductPage(), "Products"));
            Children.Add(Tab(new SettingPage(), "Account"));
        }

        static NavigationPage Tab(Page root, string title)
        {
            return new NavigationPage(root)
            {
                Title = title,
                BarBackgroundColor = Colors.BarBackgroundColor,
                BarTextColor = Color.White
            };
        }
    }
}
