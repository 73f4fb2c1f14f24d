/*
 * Drives a stock-take counting page that lists the product lines of one stock take on two tabs,
 * uncounted and counted, and lets the user raise counts by barcode scans, plus and minus buttons,
 * typed entries or the add dialog. Each change is written to the local product-stock store through
 * ProStockDatabaseService and, when an access token is present, sent to the server through
 * StockService.UpdateStockTake. IsAllCounted records which tab is shown and decides whether a
 * changed line stays in, moves into or leaves the visible ProductList. The scanner view is built
 * by InitializeViews in either constructor and is started and stopped in OnAppearing and
 * OnDisappearing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using GarmeNo.Interfaces;
using GarmeNo.Models.Product;
using GarmeNo.Servicies.Product;
using GarmeNo.ViewModels;
using GarmeNo.Resources;
using GarmeNo.Helpers;
using GarmeNo.Models.Stock;
using GarmeNo.Servicies.Stock;
using static GarmeNo.ViewModels.ViewModel;
using GarmeNo.Models.PO;

namespace GarmeNo.Pages
{
    public partial class ManageProduct : ManageProductPageXaml
    {
        /// <summary>
        /// Scanner view built by InitializeZxing; the light tap switches its torch, and the page's
        /// appear and disappear events switch its scanning.
        /// </summary>
        ZXing.Net.Mobile.Forms.ZXingScannerView zxing;
        /// <summary>
        /// True while the torch is on; it flips after each light tap.
        /// </summary>
        bool isLight;
        ManageProductViewModel viewModel;
        ProStockDatabaseService proStockDatabase;
        StockDatabaseService stockDatabase;
        StockService stockService = new StockService();
        /// <summary>
        /// True when the counted tab is selected and false for the uncounted tab; only
        /// SetSelectedTab sets it.
        /// </summary>
        public bool IsAllCounted;
        /// <summary>
        /// Filter text kept for each tab while the other tab is shown, so that switching back
        /// restores it.
        /// </summary>
        string uncountedTabFilter = string.Empty;
        string countedTabFilter = string.Empty;
        /// <summary>
        /// Product Id and count of the last update sent. UpdateItem skips a call whose pair
        /// matches, so an unchanged count is not saved and sent twice. Both start at zero, so a
        /// first update for a product with Id 0 and count 0 is skipped.
        /// </summary>
        double lastSentCount;
        int lastSentProductId;

        public ManageProduct()
        {
            // This constructor does not set SelectedStockTakeId or the header details, so they
            // keep whatever values the view model holds.
            InitializeComponent();
            viewModel = (ManageProductViewModel)BindingContext;
            proStockDatabase = new ProStockDatabaseService();
            stockDatabase = new StockDatabaseService();
            InitializeViews();
        }

        /// <summary>
        /// Opens the page for one stock take with the detail panel collapsed (arrow at 90 degrees,
        /// grid hidden), the same state that OnDisappearing restores.
        /// </summary>
        public ManageProduct(int stockTakeId, string outletName = null, DateTime? creationTime = null)
        {
            InitializeComponent();

            UdDownArrow.Rotation = 90;
            DetailGrid.IsVisible = false;
            // Registers this page on ViewModel.ManageProductPage; the parameterless constructor
            // does not do this.
            ViewModel.ManageProductPage = this;

            SetDetail(stockTakeId, outletName, creationTime);
            InitializeViews();
        }

        /// <summary>
        /// Copies the header details to ViewModel and selects the stock take on the bound
        /// ManageProductViewModel. With an access token the header info is shown and the add button
        /// hidden; without one it is the reverse. The cast requires BindingContext to be a
        /// ManageProductViewModel.
        /// </summary>
        private void SetDetail(int stockTakeId, string outletName = null, DateTime? creationTime = null, POResultItem pOResultItem = null)
        {
            ViewModel.OutletName = outletName;
            ViewModel.CreationTime = creationTime;

            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                ViewModel.IsHeaderInfoAvailable = true;
                ViewModel.IsAddbuttonVisible = false;
            }
            else
            {
                ViewModel.IsHeaderInfoAvailable = false;
                ViewModel.IsAddbuttonVisible = true;
            }

            proStockDatabase = new ProStockDatabaseService();
            stockDatabase = new StockDatabaseService();
            viewModel = (ManageProductViewModel)BindingContext;
            viewModel.SelectedStockTakeId = stockTakeId;
        }

        /// <summary>
        /// Runs after InitializeComponent in both constructors and starts on the uncounted tab with
        /// the search bars shown.
        /// </summary>
        void InitializeViews()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            DefineGestures();
            InitializeZxing();
            SetSelectedTab(false);
            searchBar.IsVisible = true;
            noSearchBar.IsVisible = true;
        }

        /// <summary>
        /// Marks the chosen tab with a bold label and a black underline box and clears the other;
        /// both labels stay black. It only stores IsAllCounted and styles the tabs, while the tab
        /// handlers reload the list.
        /// </summary>
        void SetSelectedTab(bool isAllCounted)
        {
            IsAllCounted = isAllCounted;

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

        /// <summary>
        /// The handler reads zxing only when tapped, after InitializeZxing has created it. The icon
        /// shows turn_off.png while the torch is on.
        /// </summary>
        void DefineGestures()
        {
            var TapLight = new TapGestureRecognizer();

            TapLight.Tapped += (s, e) => {
                // handle the tap
                if (!isLight)
                {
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

            imgLight.GestureRecognizers.Add(TapLight);
        }

        /// <summary>
        /// Expands or collapses a row and, on collapse, files the line under the right tab and
        /// saves it.
        /// </summary>
        async void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // Don't keep the item selected.
            if (sender is ListView listView)
                listView.SelectedItem = null;

            var productStock = (ProductStockDto)e.Item;
            productStock.IsVisible = !productStock.IsVisible;

            // The row is replaced by a copy at the same index, so the ObservableCollection raises
            // a replace and the list redraws with the new IsVisible. Both flags are set on the
            // copy explicitly, and every later step works on the copy.
            var getIndex = viewModel.ProductList.IndexOf(productStock);
            var tempProduct = productStock.Copy();
            tempProduct.IsVisible = productStock.IsVisible;
            tempProduct.IsCurrentlyUpdate = productStock.IsCurrentlyUpdate;
            productStock = tempProduct;
            viewModel.ProductList[getIndex] = productStock;
            // On the uncounted tab a positive count moves the line to the counted tab: it is
            // removed and saved as counted, while a zero count leaves it unsaved. On the counted
            // tab a count that truncates to 0 (for example 0.4) makes the line uncounted and
            // removes it, any other count keeps it counted, and either way it is saved.
            if (!productStock.IsVisible)
            {
                if (productStock.ActualCounted > 0 && !IsAllCounted)
                {
                    viewModel.ProductList.Remove(productStock);

                    productStock.Iscounted = true;
                    var ProStockDatabse = new ProStockDatabaseService();
                    await ProStockDatabse.SaveItemAsync(productStock);
                }
                else if (IsAllCounted)
                {
                    if ((int)productStock.ActualCounted == 0)
                    {
                        productStock.Iscounted = false;
                        viewModel.ProductList.Remove(productStock);
                    }
                    else
                    {
                        productStock.Iscounted = true;
                    }
                    var ProStockDatabse = new ProStockDatabaseService();
                    await ProStockDatabse.SaveItemAsync(productStock);
                }
            }
           
            // Scrolls the list, with animation, so that the tapped row starts at the top.
            barcodeListView.ScrollTo(productStock, ScrollToPosition.Start, true);
        }

        void InitializeZxing()
        {
            // Whatever mainStackView holds is cleared first, so a second call does not stack two
            // scanners.
            mainStackView.Children.Clear();

            zxing = new ZXing.Net.Mobile.Forms.ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "zxingScannerView"
            };

            // Scan results arrive off the UI thread, so handling is moved to the main thread
            // before it touches views or the list. Each scan gives a beep and vibration and a
            // flash that shows for 60 ms and fades out over 300 ms.
            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    DependencyService.Get<IPlayAndVibrate>().PlayBeepAndVibrate();

                    flashView.Opacity = 1;
                    await flashView.FadeTo(1, 60);
                    await flashView.FadeTo(0, 300);

                    var scanDatabase = new ProStockDatabaseService();
                    // Without authentication a scan is matched only locally, first in the visible
                    // list and then in the local store for this stock take. A match gains one
                    // count; an unknown barcode becomes a new local line with count 1 that carries
                    // only the barcode, the stock take and the flags.
                    if (!viewModel.IsAuthenticated)
                    {
                        var getAllList = await scanDatabase.GetItemsAsync();
                        // The new Id is one more than the highest stored Id, so it stays unique
                        // when the lines of a removed count are deleted.
                        var newOne = new ProductStockDto
                        {
                            Id = getAllList.Select(x => x.Id).DefaultIfEmpty().Max() + 1,
                            StockTakeId = viewModel.SelectedStockTakeId,
                            ActualCounted = 1,
                            Iscounted = true,
                            IsCurrentlyUpdate = true,
                            Barcode = result.Text
                        };

                        var ProStockDatabse = new ProStockDatabaseService();
                        // The list's own instance is preferred so that changes show in the visible
                        // row; the store is queried only when the barcode is not listed, for
                        // example when its line is on the other tab.
                        var product = viewModel.ProductList.Where(x => x.Barcode == result.Text).FirstOrDefault();
                        if (product == null)
                        {
                            product = await ProStockDatabse.GetItemWithBarcode(result.Text, viewModel.SelectedStockTakeId);
                        }
                        if (product != null)
                        {
                            product.ActualCounted = product.ActualCounted + 1;
                            product.Iscounted = true;
                            product.IsCurrentlyUpdate = true;
                            // On the uncounted tab a scanned item disappears from the visible list
                            // because it now belongs to the counted tab; on the counted tab its
                            // row is replaced in place, or put at the top when not listed.
                            if (!IsAllCounted)
                            {
                                viewModel.ProductList.Remove(viewModel.ProductList.FirstOrDefault(x => x.Barcode == product.Barcode));
                            }
                            else
                            {
                                var getIndex = viewModel.ProductList.IndexOf(viewModel.ProductList.FirstOrDefault(x => x.Barcode == product.Barcode));
                                if (getIndex < 0)
                                    viewModel.ProductList.Insert(0, product);
                                else
                                    viewModel.ProductList[getIndex] = product;
                            }
                            await proStockDatabase.SaveItemAsync(product);
                        }
                        else
                        {
                            // An unknown barcode appears in the list at once only on the counted
                            // tab; on the uncounted tab it is just stored as counted.
                            newOne.Iscounted = true;
                            newOne.IsCurrentlyUpdate = true;
                            if (IsAllCounted)
                            {
                                viewModel.ProductList.Insert(0, newOne);
                            }
                            await proStockDatabase.InsertItemAsync(newOne);
                        }
                    }
                    //barcode match
                    else
                    {
                        // Authenticated scans try the visible list, then the local store, then
                        // viewModel.GetStockTakeByBarcode. A server result is kept only when
                        // FoundProductInStockTake is true, and it is then tied to the selected
                        // stock take.
                        try
                        {
                            var product = viewModel.ProductList.Where(x => x.Barcode == result.Text).FirstOrDefault();
                            if (product == null)
                            {
                                product = await scanDatabase.GetItemWithBarcode(result.Text, viewModel.SelectedStockTakeId);
                            }
                            if (product == null) //If not found in the database
                            {
                                product = await viewModel.GetStockTakeByBarcode(result.Text);
                                if (product != null && product.FoundProductInStockTake)
                                {
                                    product.StockTakeId = viewModel.SelectedStockTakeId;
                                }
                                else
                                {
                                    product = null;
                                }
                            }
                            if (product != null)
                            {
                                product.ActualCounted = product.ActualCounted + 1;
                                product.Iscounted = true;
                                product.IsCurrentlyUpdate = true;

                                if (!IsAllCounted)
                                {
                                    viewModel.ProductList.Remove(viewModel.ProductList.FirstOrDefault(x => x.Barcode == product.Barcode));
                                }
                                else
                                {
                                    var getIndex = viewModel.ProductList.IndexOf(viewModel.ProductList.FirstOrDefault(x => x.Barcode == product.Barcode));
                                    if (getIndex < 0)
                                        viewModel.ProductList.Insert(0, product);
                                    else
                                        viewModel.ProductList[getIndex] = product;
                                }

                                await proStockDatabase.SaveItemAsync(product);
                                // The count sent below becomes the last one sent, as in UpdateItem.
                                lastSentProductId = product.Id;
                                lastSentCount = product.ActualCounted;
                            }
                            else
                            {
                                // When nothing matches, noMatchView shows for 1.5 s and the
                                // handler returns before anything is saved or sent.
                                noMatchView.Opacity = 1;
                                await noMatchView.FadeTo(1, 1500);
                                noMatchView.Opacity = 0;
                                return;
                            }

                            //update value on database
                            var updateStockDto = new UpdateStockDTO
                            {
                                id = product.Id,
                                actualCounted = product.ActualCounted.ToString(),
                                recorded = (int)product.recorded
                            };

                            // The server is updated only when an access token is present, a check
                            // separate from IsAuthenticated above.
                            if (!string.IsNullOrEmpty(Settings.AccessToken))
                            {
                                await stockService.UpdateStockTake(updateStockDto);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in lookup, save or send ends in a localized error toast;
                            // counts already changed in memory or saved stay as they are.
                            App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
                        }
                    }
                });

            mainStackView.Children.Add(zxing);
        }

        void OnAddProductClicked(object sender, EventArgs args)
        {
            // Opens AddProductPage modally and receives the created line through its
            // AddProductToList event.
            var AddDialog = new AddProductPage(null, true);
            AddDialog.AddProductToList += AddProductToList;
            Navigation.PushModalAsync(AddDialog);
        }

        /// <summary>
        /// Adds a line from the dialog unless the list already Contains it. The line is tied to the
        /// selected stock take, marked counted only when its count is positive, put at the top of
        /// the list whichever tab is shown, and inserted in the local store.
        /// </summary>
        async void AddProductToList(ProductStockDto product)
        {
            var list = viewModel.ProductList;
            if (!list.Contains(product))
            {
                product.StockTakeId = viewModel.SelectedStockTakeId;
                if (product.ActualCounted > 0)
                {
                    product.Iscounted = true;
                    product.IsCurrentlyUpdate = true;
                }
                list.Insert(0, product);
                await proStockDatabase.InsertItemAsync(product);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Scanning runs only while the page is visible.
            zxing.IsScanning = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page collapses the detail panel, so the page reopens with it collapsed.
            UdDownArrow.Rotation = 90;
            DetailGrid.IsVisible = false;
            zxing.IsScanning = false;
        }

        async void OnCloseClicked(object sender, EventArgs args)
        {
            // Cleanup runs only when no access token is stored.
            if (string.IsNullOrEmpty(Settings.AccessToken))
            {
                try
                {
                    // When signed out and the visible list is empty, the counted items for this
                    // stock take are reloaded, and if there are still none the empty local stock
                    // take record is removed with its lines before closing.
                    if (viewModel.ProductList.Count <= 0)
                    {
                        // On the uncounted tab an empty list does not show that nothing was
                        // counted, so the counted lines are loaded to check; this also replaces
                        // the list on screen.
                        if (!IsAllCounted)
                        {
                            var list = await proStockDatabase.GetItemsWithIsCounted(1, viewModel.SelectedStockTakeId);
                            viewModel.ProductList = viewModel.MainproductList = new ObservableCollection<ProductStockDto>(list);
                        }

                        if (viewModel.ProductList.Count <= 0)
                        {
                            var stockTake = await stockDatabase.GetItemAsync(viewModel.SelectedStockTakeId);
                            await stockDatabase.DeleteItemAsync(stockTake);
                            await proStockDatabase.ClearAsync(viewModel.SelectedStockTakeId);
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }

            // Closes without animation whether cleanup ran, was skipped or failed; errors in
            // cleanup are ignored.
            await Navigation.PopModalAsync(false);
        }

        /// <summary>
        /// Loads the stock take's counted lines from the local store and keeps only those with
        /// IsCurrentlyUpdate set before handing them to FinishCountPage.
        /// </summary>
        async void OnFinishClicked(object sender, EventArgs args)
        {
            var CurrentlyUpdateProducts = await proStockDatabase.GetItemsWithIsCounted(1, viewModel.SelectedStockTakeId);
            CurrentlyUpdateProducts = CurrentlyUpdateProducts.Where(x => x.IsCurrentlyUpdate).ToList();
            await Navigation.PushAsync(new FinishCountPage(new ObservableCollection<ProductStockDto>(CurrentlyUpdateProducts)));
        }

        /// <summary>
        /// Clears the count of a counted line from the swipe menu and ignores uncounted lines. The
        /// line is removed from the list, reset to count 0, marked uncounted and collapsed, then
        /// saved locally. When authenticated, the count is also deleted on the server inside a Busy
        /// scope, which is disposed when the call ends or throws.
        /// </summary>
        async void OnDelete(object sender, EventArgs args)
        {
            var item = (MenuItem)sender;
            if (item.CommandParameter == null)
                return;

            var productList = viewModel.ProductList;
            var product = (ProductStockDto)item.CommandParameter;

            if (!product.Iscounted)
                return;
            productList.Remove(product);
            product.ActualCounted = 0;
            product.Iscounted = false;
            product.IsVisible = false;

            var ProStockDatabse = new ProStockDatabaseService();
            await ProStockDatabse.SaveItemAsync(product);

            if (viewModel.IsAuthenticated)
            {
                using (new Busy(viewModel, true))
                {
                    var StockService = new StockService();
                    await StockService.DeleteCountFromStockTake(product.Id);
                }
            }
        }

        void OnSearchClicked(object sender, EventArgs args)
        {
          
        }

        /// <summary>
        /// Switches to the counted tab: the uncounted tab's filter is stored, the counted tab's
        /// filter restored, and the counted lines reloaded from the store. ProductList and
        /// MainproductList receive the same new collection, and IsMoreDataAvailable takes the
        /// counted tab's flag. For example, typing shirt on the uncounted tab and then switching
        /// stores shirt in uncountedTabFilter and shows an empty filter the first time.
        /// </summary>
        async void OnCountedClicked(object sender, EventArgs args)
        {
            uncountedTabFilter = ViewModel.FilterText == null ? string.Empty : ViewModel.FilterText;
            ViewModel.FilterText = countedTabFilter;
            SetSelectedTab(true);
            var list = await proStockDatabase.GetItemsWithIsCounted(1, viewModel.SelectedStockTakeId);
            viewModel.ProductList = viewModel.MainproductList = new ObservableCollection<ProductStockDto>(list);
            ViewModel.IsMoreDataAvailable = ViewModel.IsMoreCountedDataAvailable;
            if (!string.IsNullOrEmpty(ViewModel.FilterText))
            {
                viewModel.FilterRecord(ViewModel.FilterText);
            }
        }

        /// <summary>
        /// Does the same as OnCountedClicked for the uncounted tab, loading lines with isCounted 0.
        /// Failures are ignored and can leave the tab half switched.
        /// </summary>
        async void OnUnCountedClicked(object sender, EventArgs args)
        {
            try
            {
                countedTabFilter = ViewModel.FilterText == null ? string.Empty : ViewModel.FilterText;
                ViewModel.FilterText = uncountedTabFilter;
                SetSelectedTab(false);
                var list = await proStockDatabase.GetItemsWithIsCounted(0, viewModel.SelectedStockTakeId);
                viewModel.ProductList = viewModel.MainproductList = new ObservableCollection<ProductStockDto>(list);
                ViewModel.IsMoreDataAvailable = ViewModel.IsMoreUnCountedDataAvailable;
                if (!string.IsNullOrEmpty(ViewModel.FilterText))
                {
                    viewModel.FilterRecord(ViewModel.FilterText);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Lowers the count in the row's Entry, the third child of the button's StackLayout, but
        /// never below zero: 3 becomes 2 and 0 stays 0. Text that does not parse as an integer,
        /// such as empty text or 2.5, changes nothing and sends no update. UpdateItem reads
        /// product.ActualCounted, not the Entry text.
        /// </summary>
        void OnMinusClicked(object sender, EventArgs args)
        {
            var button = (Button)sender;
            var product = (ProductStockDto)button.BindingContext;
            // The line is marked counted and changed in this session before the text is checked.
            product.Iscounted = true;
            product.IsCurrentlyUpdate = true;

            var txt = (Entry)((StackLayout)button.Parent).Children[2];
            string val = (txt.Text == null) ? string.Empty : txt.Text;
            int totalValue = 0;
            if (int.TryParse(val, out totalValue))
            {
                totalValue--;
                if (totalValue < 0)
                {
                    totalValue = 0;
                }
                txt.Text = totalValue.ToString();
                UpdateItem(product);
            }
        }

        /// <summary>
        /// Raises the Entry's count by one, so 3 becomes 4. Unlike minus, UpdateItem runs even when
        /// the text does not parse and stays unchanged.
        /// </summary>
        void OnPlusClicked(object sender, EventArgs args)
        {
            var button = (Button)sender;
            var product = (ProductStockDto)button.BindingContext;
            product.Iscounted = true;
            product.IsCurrentlyUpdate = true;

            var txt = (Entry)((StackLayout)button.Parent).Children[2];
            string val = (txt.Text == null) ? string.Empty : txt.Text;

            int totalValue = 0;
            if (int.TryParse(val, out totalValue))
            {
                totalValue++;
                txt.Text = totalValue.ToString();
            }
            UpdateItem(product);
        }

        /// <summary>
        /// Saves a changed line locally and, with an access token, sends its count to the server as
        /// a string, with recorded truncated to int. A repeat of the last sent Id and count returns
        /// early. On the uncounted tab a count that truncates to 0 unmarks the line, so it stays
        /// uncounted.
        /// </summary>
        async void UpdateItem(ProductStockDto product)
        {
            if (lastSentProductId == product.Id && lastSentCount == product.ActualCounted)
                return;
            lastSentProductId = product.Id;
            lastSentCount = product.ActualCounted;
            if (!IsAllCounted && (int)product.ActualCounted == 0)
            {
                product.Iscounted = false;
            }

            var ProStockDatabse = new ProStockDatabaseService();
            await ProStockDatabse.SaveItemAsync(product);

            var updateStockDto = new UpdateStockDTO()
            {
                id = product.Id,
                actualCounted = product.ActualCounted.ToString(),
                recorded = (int)product.recorded
            };

            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                await stockService.UpdateStockTake(updateStockDto);
            }
        }

        void txtCount_Unfocused(object sender, FocusEventArgs e)
        {
            // On iOS the scanner row is shrunk to a fixed 35 units whenever a count Entry loses
            // focus, leaving room for the keyboard.
            if (Device.RuntimePlatform == Device.iOS)
            {
                ScannerGridHeight.Height = new GridLength(35, GridUnitType.Absolute);
            }

            var txt = (Entry)sender;

            // The update runs only for non-empty text and only once the Entry no longer has focus;
            // the line is marked counted and changed in this session first.
            if (!string.IsNullOrEmpty(txt.Text) && !txt.IsFocused)
            {
                var product = (ProductStockDto)txt.BindingContext;
                product.Iscounted = true;
                product.IsCurrentlyUpdate = true;

                UpdateItem(product);
            }
        }

        /// <summary>
        /// Rebuilds a row's swipe actions each time its binding changes, so a reused cell does not
        /// keep a Delete action from the other tab. Only rows bound to a ProductStockDto on the
        /// counted tab get Delete, which is wired to OnDelete with the item as its parameter.
        /// </summary>
        void OnBindingContextChanged(object sender, EventArgs e)
        {
            base.OnBindingContextChanged();

            if (BindingContext == null)
                return;

            var cell = (ViewCell)sender;
            if (cell == null)
                return;

            if (cell.BindingContext == null)
                return;

            var item = cell.BindingContext as ProductStockDto;
            cell.ContextActions.Clear();
            if (item != null && IsAllCounted == true)
            {
                var actionDelete = new MenuItem
                {
                    Text = "Delete",
                    IsDestructive = true,
                    CommandParameter = item
                };
                actionDelete.Clicked += OnDelete;
                cell.ContextActions.Add(actionDelete);
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Toggles the detail panel; the arrow turns to 270 degrees when the panel is open and
            // back to 90 when it is closed.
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
    }
}
