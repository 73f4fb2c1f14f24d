using System;
using GarmeNo.Models.Stock;
using GarmeNo.Resources;
using GarmeNo.UserControls;
using Xamarin.Forms;

namespace GarmeNo.Pages
{
    public partial class MainPage : MainPageXaml
    {
        public MainPage()
        {
            InitializeComponent();
            // Tapping a row opens a modal editor for that stock take, wrapped in its own
            // navigation page so the modal has a coloured title bar.
            countListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                {
                    return;
                }
                if (sender is ListView lv)
                {
                    // Clearing the selection lets the same row be tapped again to fire this
                    // handler once more.
                    lv.SelectedItem = null;
                }
                // Any item that is not a StockTakeDto throws here.
                var stockTakeDto = (StockTakeDto)e.Item;
                Navigation.PushModalAsync(new NavigationPage(new ManageProduct(stockTakeDto.Id, null, null))
                {
                    BarBackgroundColor = Colors.BarBackgroundColor,
                    BarTextColor = Color.White
                });
            };
            lblDescription.ShowPage += () => Navigation.PushAsync(new RegisterVendPage());
            // The description view shows only to users who are not authenticated.
            descriptView.IsVisible = !ViewModel.IsAuthenticated;
        }

        private void OnPlusClicked(object sender, System.EventArgs args)
        {
        }

        void OnShowPageTapped(object sender, System.Object args)
        {
        }
    }
}
