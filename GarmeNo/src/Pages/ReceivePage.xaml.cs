/*
 * Lists purchase orders: tapping an order that is not yet received opens its detail page in a
 * modal navigation stack, and the button opens an empty detail page the same way. Each time the
 * page appears, the title and visible grids depend on whether a non-empty access token is stored.
 * With a token, the login options are hidden and the no-orders popup is decided. Without one, the
 * login options show and the popup is hidden. LoggedIn replays this appearance logic on Android
 * only while the page has never disappeared.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceivePage : ReceivePageXaml
    {

        /// <summary>
        /// Starts at 0 and is set to 1 the first time DisplayPopup runs with a token.
        /// </summary>
        int popupLatch = 0;
        /// <summary>
        /// Set by OnDisappearing so LoggedIn can tell whether the page has already left the screen
        /// once.
        /// </summary>
        bool isDisAppearCalledEver = false;

        public ReceivePage()
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, false);
            POListView.ItemTapped += POListView_ItemTapped;
		}

        void POListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // Clearing the selection removes the highlight and lets the same row be tapped again.
            if (sender is ListView lv) lv.SelectedItem = null;

            var selectedPOValues = (Models.PO.POResultItem)e.Item;


            if (selectedPOValues.status == Models.Enum.POOrderStatus.Received) {
                return;
            }

            Navigation.PushModalAsync(new NavigationPage(new PODetailPage(selectedPOValues)) { BarBackgroundColor = GarmeNo.Resources.Colors.BarBackgroundColor, BarTextColor=Color.White } );
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushModalAsync(new NavigationPage(new PODetailPage()));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Title = SetTitle();
        }

         string SetTitle()
        {
             var accessToken = false;
            // A null token and an empty token both count as signed out.
            if(Helpers.Settings.AccessToken != null && Helpers.Settings.AccessToken != ""){
                 accessToken = true;
            }
            if (accessToken)
            {
                LoginOptionGrid.IsVisible = false;
                DisplayPopup();
                TitleLabel.Text = "Receive Inventory";
                return "Receive Inventory";
            }
            else {
                LoginOptionGrid.IsVisible = true;
                ViewModel.IsPopupGridVisible = false;
                TitleLabel.Text = "Purchase Orders";
                return "Purchase Orders";
            }
        }

        void DisplayPopup()
        {
            if (Helpers.Settings.AccessToken != null)
            {
                // popupLatch is a once-only latch: the no-orders popup is decided on the first
                // appearance after sign-in and never again, even if POList changes later.
                if(popupLatch == 0) {
                    // Both branches below overwrite this value, so only POList.Count decides: zero
                    // orders shows the popup, three orders hide it.
                    ViewModel.IsPopupGridVisible = !PopupNotPermissionGrid.IsVisible;
                    if (ViewModel.POList.Count == 0)
                    {
                        ViewModel.IsPopupGridVisible = true;
                    }
                    else
                    {
                        ViewModel.IsPopupGridVisible = false;
                    }
                    popupLatch = 1;
                }
            }
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            ViewModel.IsPopupGridVisible = false;
        }

        protected override void OnDisappearing()
        {
            isDisAppearCalledEver = true;
            base.OnDisappearing();
        }

        public void LoggedIn()
        {
            if (Device.RuntimePlatform == Device.Android && !isDisAppearCalledEver)
            {
                // Calls the appearance handlers directly; on other platforms, or after any
                // disappearance, LoggedIn does nothing.
                OnAppearing();
                ViewModel.OnAppearing();
            }
        }

        void ThankButton_Clicked(object sender, System.EventArgs e)
        {
            // Hides both overlay elements but leaves the view model's popup flag unchanged.
            stackOurlayGrid.IsVisible = false;
            PopupStackLayout.IsVisible = false;
        }
    }
}
