/*
 * Shows one purchase order's lines in two tabs, received and not yet received, and records
 * received quantities from a barcode scanner, row taps, plus and minus buttons or a typed count.
 * Both tabs are built by filtering the view model's MainPODetailList into PODetailList, and each
 * tab keeps its own search text across switches. Each quantity change sets receivedQty, puts the
 * signed change in remainingQty and passes the line to the view model's UpdatePOItem. Scanning
 * runs only while the page is showing, and Finish hands every line flagged IsCurrentlyUpdate to
 * FinishCountPage.
 */
using GarmeNo.Helpers;
using GarmeNo.Models.PO;
using GarmeNo.Models.Product;
using GarmeNo.Resources;
using GarmeNo.Servicies.Product;
using GarmeNo.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace GarmeNo.Pages
{
    public partial class PODetailPage : PODetailPageXaml
    {
        #region Variables

        private ProStockDatabaseService proStockDatabase;
        /// <summary>
        /// Cast from BindingContext in SetDetail; the row, scan and button handlers read it, while
        /// the tab and setup code go through the ViewModel property.
        /// </summary>
        private PODetailViewModel viewModel;

        /// <summary>
        /// Saved search text per tab: when the user leaves a tab its FilterText is stored here and
        /// the other tab's text is restored, so typing "shirt" on one tab survives a trip to the
        /// other. Both start empty.
        /// </summary>
        private string uncountedTabFilter = string.Empty;
        private string countedTabFilter = string.Empty;

        /// <summary>
        /// Built in InitializeZxing, started in OnAppearing and stopped in OnDisappearing.
        /// </summary>
        private ZXingScannerView zxing;
        /// <summary>
        /// Tracks the torch so one tap on imgLight switches it on and the next switches it off.
        /// </summary>
        private bool isLight = false;

        /// <summary>
        /// True while the received tab is selected; it decides whether a tapped or scanned line
        /// leaves the visible list or stays in it.
        /// </summary>
        public bool IsAllReceived = false;
        #endregion

        #region Constructor

        public PODetailPage()
        {
            InitializeComponent();
            InitializeViews();
        }

        public PODetailPage(POResultItem poresult)
        {
            InitializeComponent();
            // The header details start collapsed, with the arrow at 90 degrees to match the closed
            // state used by the tap handler and OnDisappearing.
            UdDownArrow.Rotation = 90;
            DetailGrid.IsVisible = false;
            SetDetail(poresult);
            InitializeViews();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Restarts the camera each time the page comes back, since OnDisappearing turns
            // scanning off.
            zxing.IsScanning = true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Copies the order's header fields onto the view model and keeps the order id in
        /// SelectedPOID.
        /// </summary>
        private void SetDetail(POResultItem poresult)
        {
            ViewModel.OutletName = poresult.outletName;
            ViewModel.SupplierName = poresult.supplierName;
            ViewModel.CreationTime = poresult.creationTime;
            ViewModel.Status = poresult.status;
            ViewModel.RefNumber = poresult.refNumber;
            // An explicit cast, so a BindingContext of any other type throws InvalidCastException
            // here.
            viewModel = (PODetailViewModel)BindingContext;
            viewModel.SelectedPOID = poresult.id;
        }

        private void InitializeViews()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // Gives the view model a reference back to this page.
            ViewModel.PODetailPage = this;
            // Each row is built by LineTemplateLoader; a ListView needs a Cell from its template.
            var lineTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)lineTemplate).LoadTemplate = new LineTemplateLoader { root = this }.LoadDataTemplate;
            barcodeListView.ItemTemplate = lineTemplate;
            DefineGestures();
            InitializeZxing();
            // The page always opens on the not-received tab, with IsAllReceived false.
            SetSelectedTab(false);
            searchBar.IsVisible = true;
            noSearchBar.IsVisible = true;
        }

        /// <summary>
        /// Marks the active tab with a bold label and a black underline box, and records the choice
        /// in IsAllReceived.
        /// </summary>
        private void SetSelectedTab(bool isAllCounted)
        {
            IsAllReceived = isAllCounted;
            if (isAllCounted)
            {
                lblCounted.TextColor = Colors.BlackColor;
                lblCounted.FontAttributes = FontAttributes.Bold;
                lblUnCounted.FontAttributes = FontAttributes.None;
                lblUnCounted.TextColor = Colors.BlackColor;
                boxCounted.BackgroundColor = Colors.BlackColor;
                boxUnCounted.BackgroundColor = Colors.WhiteColor;
            }
            else
            {
                lblCounted.TextColor = Colors.BlackColor;
                lblUnCounted.TextColor = Colors.BlackColor;
                lblCounted.FontAttributes = FontAttributes.None;
                lblUnCounted.FontAttributes = FontAttributes.Bold;
                boxCounted.BackgroundColor = Colors.WhiteColor;
                boxUnCounted.BackgroundColor = Colors.BlackColor;
            }
        }

        private void OnCountedClicked(object sender, EventArgs args)
        {
            // A null filter is stored as empty, so it can be restored later without a null check.
            uncountedTabFilter = ViewModel.FilterText == null ? string.Empty : ViewModel.FilterText;
            ViewModel.FilterText = countedTabFilter;
            SetSelectedTab(true);
            if (ViewModel.MainPODetailList != null)
            {
                ViewModel.PODetailList = new System.Collections.ObjectModel.ObservableCollection<PurchaseOrderLineItem>(ViewModel.MainPODetailList.Where(x => x.isItemReceived));
                // Both properties now refer to the same collection object, not two copies.
                ViewModel.TempPODetailList = ViewModel.PODetailList;
                if (!string.IsNullOrEmpty(ViewModel.FilterText))
                {
                    // On this tab the saved filter is reapplied only when a main list exists; the
                    // not-received handler below reapplies it even when it does not.
                    viewModel.FilterRecord(ViewModel.FilterText);
                }
            }
        }

        private void OnUnCountedClicked(object sender, EventArgs args)
        {
            countedTabFilter = ViewModel.FilterText == null ? string.Empty : ViewModel.FilterText;
            ViewModel.FilterText = uncountedTabFilter;
            SetSelectedTab(false);
            if (ViewModel.MainPODetailList != null)
            {
                ViewModel.PODetailList = new System.Collections.ObjectModel.ObservableCollection<PurchaseOrderLineItem>(ViewModel.MainPODetailList.Where(x => x.isItemReceived == false));
                ViewModel.TempPODetailList = ViewModel.PODetailList;
            }
            if (!string.IsNullOrEmpty(ViewModel.FilterText))
            {
                viewModel.FilterRecord(ViewModel.FilterText);
            }
        }

        private void DefineGestures()
        {
            TapGestureRecognizer lightTapGesture = new TapGestureRecognizer();
            lightTapGesture.Tapped += (s, e) =>
            {
                if (!isLight)
                {
                    // The icon shows the next action, so while the torch is on the image offers to
                    // turn it off.
                    imgLight.Source = "turn_off.png";
                    zxing.IsTorchOn = true;
                }
                else
                {
                    imgLight.Source = "turn_on.png";
                    zxing.IsTorchOn = false;
                }
                isLight = !isLight;
            };
            imgLight.GestureRecognizers.Add(lightTapGesture);

            barcodeListView.ItemTapped += async (object sender, ItemTappedEventArgs e) =>
            {
                if (e.Item == null)
                {
                    return;
                }
                if (sender is ListView lv)
                {
                    // Clearing the selection removes the row highlight after each tap.
                    lv.SelectedItem = null;
                }

                PurchaseOrderLineItem itemResult = (PurchaseOrderLineItem)e.Item;
                if (viewModel.IsAuthenticated)
                {
                    // A line whose entered count is over the ordered quantity cannot be toggled
                    // until the count is lowered.
                    if (itemResult.EnteredReceivedQty > itemResult.quantity)
                    {
                        await DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("TotalMustBeLessThanOrEqual"), LanguageExtension.Localize("Ok_Text"));
                        return;
                    }
                    itemResult.IsVisible = !itemResult.IsVisible;
                    // Both positions are read before the swap, because the replacement is a new
                    // object that IndexOf would no longer find.
                    int selectedItemIndex = viewModel.PODetailList.IndexOf(itemResult);
                    int masterSelectedItemIndex = viewModel.MainPODetailList.IndexOf(itemResult);
                    // Writing a copy into the same slots replaces the list entries, so the row is
                    // drawn again with its toggled state; the entered count, visibility and update
                    // flag are carried over.
                    var itemCopy = itemResult.Copy();
                    itemCopy.enteredReceivedQty = itemResult.enteredReceivedQty;
                    itemCopy.isVisible = itemResult.isVisible;
                    itemCopy.IsCurrentlyUpdate = itemResult.IsCurrentlyUpdate;
                    itemResult = itemCopy;

                    viewModel.MainPODetailList[masterSelectedItemIndex] = itemResult;
                    viewModel.PODetailList[selectedItemIndex] = itemResult;

                    // Collapsing a row settles it. On the not-received tab an entered count of 3
                    // moves it out of view and marks it received. On the received tab a count of 0
                    // marks it not received and removes it, while any other count keeps it
                    // received.
                    if (!itemResult.IsVisible)
                    {
                        if (itemResult.EnteredReceivedQty > 0 && !IsAllReceived)
                        {
                            viewModel.PODetailList.Remove(itemResult);
                            itemResult.isItemReceived = true;
                        }
                        else if (IsAllReceived)
                        {
                            if ((int)itemResult.EnteredReceivedQty == 0)
                            {
                                itemResult.isItemReceived = false;
                                viewModel.PODetailList.Remove(itemResult);
                            }
                            else
                            {
                                itemResult.isItemReceived = true;
                            }
                        }
                    }
                }
                // Scrolls to the replacement object, which is the one now held in the lists.
                barcodeListView.ScrollTo(itemResult, ScrollToPosition.MakeVisible, animated: true);
            };
        }

        private void InitializeZxing()
        {
            // The stack is emptied first so that it holds only the new scanner view.
            mainStackView.Children.Clear();
            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "zxingScannerView"
            };
            // Scan results are moved onto the main thread before they touch the UI, and the
            // barcode is stored in BackOrderBarCode before the result is handled.
            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    viewModel.BackOrderBarCode = result.Text;
                    ScannerView_OnScanResult(result);
                });
            mainStackView.Children.Add(zxing);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UdDownArrow.Rotation = 90;
            // Collapses the header details again so the next visit opens them closed.
            DetailGrid.IsVisible = false;
            zxing.IsScanning = false;
        }

        private void OnCloseClicked(object sender, EventArgs args)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Counts one unit for a scanned barcode. It takes the first line in MainPODetailList with
        /// that barCode, rejects it when it is fully received or its entered count has already
        /// reached the ordered quantity, and otherwise moves it between the tab lists and sends a
        /// +1 change. For example, with quantity 10, receivedQty 4 and EnteredReceivedQty 4, the
        /// counts become 5 and 5 and remainingQty becomes 1.
        /// </summary>
        async void TestingMethod()
        {
            try
            {
                string tempbarcode = viewModel.BackOrderBarCode;

                {
                    // This is the same collection the list view shows, so removing or inserting
                    // here changes the screen directly.
                    var tempList = viewModel.PODetailList;
                    var foundItem = viewModel.MainPODetailList.Where(x => x.barCode == tempbarcode).FirstOrDefault();

                    if (foundItem != null)
                    {
                        if (foundItem.quantity == foundItem.receivedQty)
                        {
                            await DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("TotalMustBeLessThanOrEqual"), LanguageExtension.Localize("Ok_Text"));
                            return;
                        }
                        else if (foundItem.quantity <= foundItem.EnteredReceivedQty)
                        {
                            await DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("TotalMustBeLessThanOrEqual"), LanguageExtension.Localize("Ok_Text"));
                            return;
                        }

                        foundItem.isItemReceived = true;
                        foundItem.IsCurrentlyUpdate = true;
                        // On the not-received tab the scanned line leaves the view. On the
                        // received tab it replaces a matching row or, when none is found, is
                        // inserted at the top.
                        if (!IsAllReceived)
                        {
                            tempList.Remove(foundItem);
                        }
                        else
                        {
                            var index = tempList.IndexOf(tempList.Where(x => x.barCode == tempbarcode).FirstOrDefault());
                            if (index < 0)
                            {
                                tempList.Insert(0, foundItem);
                            }
                            else
                            {
                                tempList[index] = foundItem;
                            }
                        }
                        foundItem.EnteredReceivedQty += 1;

                        // remainingQty carries the change for this update, here +1, and not a
                        // remaining balance.
                        foundItem.remainingQty = 1;
                        foundItem.receivedQty = foundItem.receivedQty + 1;

                        await viewModel.UpdatePOItem(foundItem);
                    }
                    else
                    {
                        noMatchView.Opacity = 1;
                        // Opacity is already 1, so FadeTo only keeps the no-match banner up for
                        // 1500 ms before it is hidden.
                        await noMatchView.FadeTo(1, 1500);
                        noMatchView.Opacity = 0;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during the lookup or the update ends in the same generic alert.
                await DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("SomethingWrong"), LanguageExtension.Localize("Ok_Text"));
            }
        }

        private async void OnFinishClicked(object sender, EventArgs args)
        {
            // UpdatePOItem is called and awaited with null before the updated lines are gathered.
            await viewModel.UpdatePOItem(null);
            // Only lines flagged IsCurrentlyUpdate go to the finish page, copied into a new
            // collection.
            var tempList = viewModel.MainPODetailList.Where(x => x.IsCurrentlyUpdate).ToList();
            await Navigation.PushAsync(new FinishCountPage(new System.Collections.ObjectModel.ObservableCollection<PurchaseOrderLineItem>(tempList)));
        }

        private void OnAddProductClicked(object sender, EventArgs args)
        {
            var productPage = new AddProductPage(null, false);
            Navigation.PushModalAsync(productPage);
        }

        private async void OnDelete(object sender, EventArgs args)
        {
        }

        private async void OnMinusClicked(object sender, EventArgs args)
        {
            var button = (Button)sender;
            var item = (PurchaseOrderLineItem)button.BindingContext;
            // Finds the count entry as the third child of the button's StackLayout, so the row
            // layout must keep that order.
            var entry = (Entry)((StackLayout)button.Parent).Children[2];
            var tempText = entry.Text;
            double quantity = 0;
            if (double.TryParse(tempText, out quantity))
            {
                quantity--;
                // The count is clamped at zero; the -1 below is sent only when the entry changed,
                // so text that does not parse is left as it is and sends nothing.
                if (quantity < 0)
                {
                    quantity = 0;
                }
                entry.Text = quantity.ToString();
            }
            // The line is marked received and updated only when its quantity changed.
            if (entry.Text != tempText)
            {
                item.isItemReceived = true;
                item.IsCurrentlyUpdate = true;
            }
            // When the text does not parse, quantity stays 0, so the line is marked not received
            // even though nothing is sent.
            if ((int)quantity == 0)
            {
                item.isItemReceived = false;
            }
            if (entry.Text != tempText)
            {
                // Sends a change of -1. For example, "1" becomes "0", receivedQty drops by one,
                // and the line ends up not received.
                item.remainingQty = -1;
                item.receivedQty = item.receivedQty - 1;
                await viewModel.UpdatePOItem(item);
            }
        }

        private async void OnPlusClicked(object sender, EventArgs args)
        {
            var button = (Button)sender;
            var item = (PurchaseOrderLineItem)button.BindingContext;
            // Both flags are set before the checks, so they stay set even when the increase is
            // rejected.
            item.isItemReceived = true;
            item.IsCurrentlyUpdate = true;
            var entry = (Entry)((StackLayout)button.Parent).Children[2];
            var maxQuantity = Convert.ToDouble(entry.Placeholder);
            var tempText = entry.Text;
            double quantity = 0;
            if (double.TryParse(tempText, out quantity))
            {
                // A maximum of 0 means there is nothing to receive, so the user is told to make an
                // order instead.
                if (maxQuantity == 0)
                {
                    await DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("PleaseMakeOrder"), LanguageExtension.Localize("Ok_Text"));
                    return;
                }
                // At the maximum the count stops: with a maximum of 5, "5" is rejected and "4"
                // becomes "5".
                if (quantity >= maxQuantity)
                {
                    await DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("TotalMustBeLessThanOrEqual"), LanguageExtension.Localize("Ok_Text"));
                    return;
                }
                quantity++;
                entry.Text = quantity.ToString();
                item.remainingQty = 1;
                item.receivedQty = item.receivedQty + 1;
                await viewModel.UpdatePOItem(item);
            }
        }

        private void OnSearchClicked(object sender, EventArgs args)
        {
        }

        private async void txtCount_Unfocused(object sender, FocusEventArgs e)
        {
            // On iOS the scanner row gets its height back whenever the entry loses focus, mirroring
            // the unfocus handler.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ScannerGridHeight.Height = new GridLength(35, GridUnitType.Star);
            }
            if (string.IsNullOrEmpty(((Entry)sender).Text))
            {
                // Clearing the entry saves nothing and leaves the stored count as it was.
                return;
            }
            var entry = (Entry)sender;
            var maxQuantity = Convert.ToDouble(entry.Placeholder);
            var tempText = entry.Text;

            double quantity = 0;
            // On a parse failure quantity stays 0, so the line below is saved as zero.
            if (!double.TryParse(tempText, out quantity))
            {
                entry.Text = "0";
            }
            var item = (PurchaseOrderLineItem)entry.BindingContext;
            // An over-limit value is reverted to the stored receivedQty, which is within the
            // limit.
            if (quantity > maxQuantity)
            {
                // The alert is not awaited, so the text is reverted while the alert is still
                // showing.
                DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("TotalMustBeLessThanOrEqual"), LanguageExtension.Localize("Ok_Text"));
                entry.Text = item.receivedQty.ToString();
                return;
            }

            // The typed value becomes the new receivedQty and the difference is sent. With
            // receivedQty 3, typing 7 gives remainingQty 4, and typing 2 gives -1.
            item.remainingQty = quantity - item.receivedQty;
            item.isItemReceived = true;
            item.IsCurrentlyUpdate = true;
            item.receivedQty = item.receivedQty + item.remainingQty;
            await viewModel.UpdatePOItem(item);
        }

        /// <summary>
        /// On iOS, gives the scanner row back its 35-star height when an entry loses focus.
        /// </summary>
        private void UnFocused_Entry(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ScannerGridHeight.Height = new GridLength(35, GridUnitType.Star);
            }
        }

        /// <summary>
        /// On iOS, collapses the scanner row to zero height, selects the whole count so typing
        /// replaces it, and scrolls the row to the end of the list.
        /// </summary>
        private void Focused_Entry(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                ScannerGridHeight.Height = new GridLength(0, GridUnitType.Star);
                var entry = (Entry)sender;
                if (entry.BindingContext != null && entry.BindingContext is PurchaseOrderLineItem)
                {
                    entry.CursorPosition = 0;
                    entry.SelectionLength = entry.Text.Length;
                    barcodeListView.ScrollTo(entry.BindingContext, ScrollToPosition.End, animated: true);
                }
            }
        }


        /// <summary>
        /// Shows or hides the order's header details, turning the arrow to 270 degrees when they
        /// are open and to 90 degrees when they are closed.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DetailGrid.IsVisible = !DetailGrid.IsVisible;
            if (DetailGrid.IsVisible)
            {
                UdDownArrow.Rotation = 270;
            }
            else
            {
                UdDownArrow.Rotation = 90;
            }
        }
        #endregion
    }
}
