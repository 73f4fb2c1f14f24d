/*
 * Products page that hides the navigation bar and uses SetTitle both to choose which grid is shown
 * and to set the title.
 */
namespace GarmeNo.Pages
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using GarmeNo;
    using FFImageLoading.Svg.Forms;
    
    
    public partial class ProductsPage : ProductsPageXaml
    {
        
        public ProductsPage()
        {
            this.InitializeComponent();
            Title = SetTitle(true);
            NavigationPage.SetHasNavigationBar(this, false);
        }
        
        /// <summary>
        /// True shows ProductsGrid and hides LoginOptionGrid, false does the reverse. Both branches
        /// return "Products", and the constructor always passes true.
        /// </summary>
        string SetTitle(bool isLogin)
        {
            if (isLogin)
            {
                ProductsGrid.IsVisible = true;
                LoginOptionGrid.IsVisible = false;
                return "Products";
            }
            else
            {
                ProductsGrid.IsVisible = false;
                LoginOptionGrid.IsVisible = true;
                return "Products";
            }
        }
    }
}
