/*
 * Drives a stock-take page with two tabs, counted and uncounted, and a tappable list of stock
 * takes. The constructor starts on the counted tab, and each tab switch restyles the labels and
 * underline boxes before telling ViewModel which list to show. Tapping an entry opens a modal
 * product page for it. LoggedIn replays the appearing logic on Android, but only until the page
 * has disappeared once.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GarmeNo.Resources;
using GarmeNo.ViewModels;
using GarmeNo.Models.Stock;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockTakgePage : StockTakgePageXaml
    {

        private StockTakeViewModel viewModel;
        private bool isDisAppearCalledEver;

        public StockTakgePage()
        {
            InitializeComponent();
            // The cast throws if the binding context set up by the XAML is not a
            // StockTakeViewModel.
            viewModel = (StockTakeViewModel)BindingContext;
            NavigationPage.SetHasNavigationBar(this, false);
            // This must run after InitializeComponent, because it uses the named labels and boxes.
            SetSelectedTab(true);
            countListView.ItemTapped += this.CountListView_ItemTapped;
        }

        private void CountListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Clearing the selection stops the row staying highlighted and lets the same row be
            // tapped again.
            if (sender is ListView listView)
                listView.SelectedItem = null;

            var stockTake = (StockTakeDto)e.Item;
            // Entries with status 1 are not opened.
            if (stockTake.Status == 1)
                return;

            // The page is wrapped in its own NavigationPage so the modal has a bar, coloured here.
            // The push is not awaited.
            Navigation.PushModalAsync(new NavigationPage(new ManageProduct(stockTake.Id, stockTake.OutletName, stockTake.CreationTime))
            {
                BarBackgroundColor = Colors.BarBackgroundColor,
                BarTextColor = Color.White
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            SetTitle();
        }

        private void SetTitle()
        {
        }
        private async void OnCountedClicked(object sender, EventArgs args)
        {
            SetSelectedTab(true);
        }

        private async void OnUnCountedClicked(object sender, EventArgs args)
        {
            SetSelectedTab(false);
        }

        /// <summary>
        /// True bolds the counted label and blackens its box while greying the other, and false
        /// does the reverse. Both label colours stay black either way.
        /// </summary>
        private void SetSelectedTab(bool isActive)
        {
            if (isActive)
            {
                LabelCounted.TextColor = Colors.BlackColor;
                LabelCounted.FontAttributes = FontAttributes.Bold;

                LabelUnCounted.FontAttributes = FontAttributes.None;
                LabelUnCounted.TextColor = Colors.BlackColor;

                boxCounted.BackgroundColor = Colors.BlackColor;
                boxUnCounted.BackgroundColor = Colors.Gray;
            }
            else
            {
                LabelCounted.TextColor = Colors.BlackColor;
                LabelUnCounted.TextColor = Colors.BlackColor;

                LabelCounted.FontAttributes = FontAttributes.None;
                LabelUnCounted.FontAttributes = FontAttributes.Bold;

                boxCounted.BackgroundColor = Colors.Gray;
                boxUnCounted.BackgroundColor = Colors.BlackColor;
            }
            ViewModel.ChangeStockTakeView(isActive);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SignupPage());
        }

        protected override void OnDisappearing()
        {
            // Once set, this flag makes LoggedIn skip its replay of the appearing logic.
            isDisAppearCalledEver = true;
            base.OnDisappearing();
        }

        public void LoggedIn()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                if (!isDisAppearCalledEver)
                {
                    OnAppearing();
                    ViewModel.OnAppearing();
                }
            }
        }

        private void ThanksButton_Clicked(object sender, EventArgs e)
        {
            stackOurlayGrid.IsVisible = false;
            PopupStackLayout.IsVisible= false;
        }
    }
}
