/*
 * Backs a stock-count product screen with two tabs, counted and uncounted lines, loading the lines
 * of SelectedStockTakeId either from the on-device cache or from the stock service in pages of 100
 * sorted by product name. On first appearance LoadData picks the source: with no access token, or
 * offline once this count has been cached, it shows cached uncounted rows; otherwise it fetches
 * the first pages of both tabs, rewrites the cache and shows uncounted rows. GetMoreCommand then
 * fetches one more page for the tab the page reports, using per-tab totals and offsets.
 * SearchCommand queries the server by text or restores MainproductList. SelectedStockTakeId must
 * be set before the page first appears, and ManageProductPage before either command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GarmeNo.Interfaces;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Product;
using GarmeNo.Pages;
using GarmeNo.Servicies.Product;
using GarmeNo.Servicies.Stock;
using Xamarin.Forms;
using GarmeNo.Helpers;
using System.Transactions;
using Plugin.Connectivity;
using System.Threading.Tasks;

namespace GarmeNo.ViewModels
{
    public class ManageProductViewModel : ViewModel
    {
        #region private Properties
        private bool _isAddbuttonVisible;
        private bool _isHeaderInfoAvailable;
        private bool _isMoreCountedDataAvailable;
        private bool _isMoreUnCountedDataAvailable;
        private bool _isMoreDataAvailable;
        /// <summary>
        /// Set in the constructor and cleared after the first OnAppearing, so returning to the page
        /// does not reload it.
        /// </summary>
        private bool IsLoadedFirstTime;
        private string _outletName;
        private DateTime? _creationTime;
        private ObservableCollection<ProductStockDto> _productList;
        /// <summary>
        /// Unfiltered rows of the current load, kept so an empty search can put them back after
        /// FilterRecord has replaced ProductList.
        /// </summary>
        private ObservableCollection<ProductStockDto> _mainproductList;
        private StockService stockServices;
        private ProStockDatabaseService proStockDatabase;
        private string _filterText;
        #endregion
        #region public properties
        public bool IsAddbuttonVisible
        {
            get => _isAddbuttonVisible;
            set
            {
                _isAddbuttonVisible = value;
                OnPropertyChanged("IsAddbuttonVisible");
            }
        }       
        public bool IsHeaderInfoAvailable
        {
            get => _isHeaderInfoAvailable;
            set
            {
                _isHeaderInfoAvailable = value;
                OnPropertyChanged("IsHeaderInfoAvailable");
            }
        }
        public bool IsMoreCountedDataAvailable
        {
            get => _isMoreCountedDataAvailable;
            set
            {
                _isMoreCountedDataAvailable = value;
                OnPropertyChanged("IsMoreCountedDataAvailable");
            }
        }
        public bool IsMoreUnCountedDataAvailable
        {
            get => _isMoreUnCountedDataAvailable;
            set
            {
                _isMoreUnCountedDataAvailable = value;
                OnPropertyChanged("IsMoreUnCountedDataAvailable");
            }
        }
        public bool IsMoreDataAvailable
        {
            get => _isMoreDataAvailable;
            set
            {
                _isMoreDataAvailable = value;
                OnPropertyChanged("IsMoreDataAvailable");
            }
        }
        public string OutletName
        {
            get => _outletName;
            set
            {
                _outletName = value;
                OnPropertyChanged("OutletName");
            }
        }
        public DateTime? CreationTime
        {
            get => _creationTime;
            set
            {
                _creationTime = value;
                OnPropertyChanged("CreationTime");
            }
        }

        public int SelectedStockTakeId { get; set; }
        public ObservableCollection<ProductStockDto> ProductList
        {
            get => _productList;
            set
            {
                // Copies into a new sorted collection, so after ProductList = MainproductList the
                // two properties hold different collections with the same items.
                _productList = new ObservableCollection<ProductStockDto>(value.OrderBy(x => x.ProductName).ToList());
                OnPropertyChanged("ProductList");
            }
        }
        public ObservableCollection<ProductStockDto> MainproductList
        {
            get =>  _mainproductList;
            set
            {
                _mainproductList = value;
                OnPropertyChanged("MainproductList");
            }
        }
        /// <summary>
        /// Rows of the uncounted tab left after its first page, e.g. 150 for a totalCount of 250;
        /// CountedTotalRecord is the same for the counted tab.
        /// </summary>
        public int TotalRecord { get; set; }
        public int CountedTotalRecord { get; set; }
        /// <summary>
        /// Skip of the last uncounted page saved; it starts at 0, which stands for the first page,
        /// and CountedSkipcount does the same for the counted tab.
        /// </summary>
        public int Skipcount { get; set; }
        public int CountedSkipcount { get; set; }
        /// <summary>
        /// Local store flag name for this count, e.g. "StockProductSavedTime42" for id 42; it is
        /// set only on the signed-in path of LoadData and reused by later saves.
        /// </summary>
        public string key { get; set; }
        public string FilterText
        {
            get => _filterText;
            set
            {
                _filterText = value;
                OnPropertyChanged("FilterText");
            }
        }
        public GarmeNo.Pages.ManageProduct ManageProductPage;
        #endregion
        #region commands
        public ICommand SearchCommand { get; }
        public ICommand GetMoreCommand { get; }
        #endregion
        public ManageProductViewModel()
        {
            IsMoreDataAvailable = false;
            IsMoreCountedDataAvailable = false;
            IsMoreUnCountedDataAvailable = false;
            _productList = new ObservableCollection<ProductStockDto>();
            MainproductList = new ObservableCollection<ProductStockDto>();
            stockServices = new StockService();
            proStockDatabase = new ProStockDatabaseService();
            // The dereference of ManageProductPage inside GetMoreData throws when the page is not
            // set; that exception is swallowed there, so nothing loads.
            GetMoreCommand = new Command(async () =>  await GetMoreData());           
            SearchCommand = new Command(async () =>
            {
                if(!string.IsNullOrEmpty(FilterText))
                {
                    FilterRecord(FilterText);
                }
                else
                {
                    // Clearing the search restores the unfiltered rows and the current tab's own
                    // "more data" flag, which FilterRecord had turned off.
                    ProductList = MainproductList;
                    if(ManageProductPage.IsAllCounted)
                    {
                        IsMoreDataAvailable = IsMoreCountedDataAvailable;
                    }
                    else
                    {
                        IsMoreDataAvailable = IsMoreUnCountedDataAvailable;
                    }

                }
              
            });
            IsLoadedFirstTime = true;
        }
        public override async void OnAppearing()
        {
            base.OnAppearing();

            if (IsLoadedFirstTime)
            {
               // Not awaited, so OnAppearing returns while the load is still running.
               LoadData();
            }
            IsLoadedFirstTime = false;
        }
        public async void FilterRecord(string filterText)
        {
            // Filtered results come as a single page of at most 100 rows, so paging stays off
            // while a filter is shown.
            IsMoreDataAvailable = false;
            PagedSortedAndFilteredInputDto productFilter = new PagedSortedAndFilteredInputDto
            {
                filter = filterText,
                sorting = "productName asc",
                skipCount = 0,
                maxResultCount = 100
            };
            using (new Busy(this))
            {
                // Offline, the search does nothing: ProductList and MainproductList keep their
                // rows and no message is shown.
                if (CrossConnectivity.Current.IsConnected)
                {
                    try
                    {
                        ListResponseModel<ProductStockDto> productResponse = await stockServices.GetStockTakesPage(productFilter, this.SelectedStockTakeId, ManageProductPage.IsAllCounted);
                        if (productResponse != null)
                        {
                            ProductList = new ObservableCollection<ProductStockDto>(productResponse.result.items);
                        }
                        else
                        {
                            // Assigning null goes through the setter, which throws; the catch
                            // below shows the error.
                            ProductList = null;
                        }
                    }
                    catch (Exception)
                    {
                        App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
                    }
                }
            }
        }

        private async System.Threading.Tasks.Task LoadData()
        {
            ProStockDatabaseService service = new ProStockDatabaseService();

            // Without an access token only the on-device cache is read, and the rows are shown in
            // the collection ProductList already holds rather than a new one.
            if (string.IsNullOrEmpty(Settings.AccessToken))
            {
                List<ProductStockDto> productList = await service.GetItemsWithIsCounted(0, this.SelectedStockTakeId);
                productList = productList.OrderBy(x => x.ProductName).ToList();
                ProductList.Clear();
                // Adds items in name order, as every other path shows them.
                for (int i = 0; i < productList.Count; i++)
                {
                    ProductList.Add(productList[i]);
                }
                // Both properties now point to the same collection, so a later change to either
                // one shows in the other.
                MainproductList = ProductList;
            }
            else
            {
                List<ProductStockDto> productList = await service.GetItemsWithIsCounted(0, this.SelectedStockTakeId);
                productList = productList.OrderBy(x => x.ProductName).ToList();
                // The key must be set before any SaveInLocalDatabase call below, which stores the
                // "downloaded" flag under it.
                key = "StockProductSavedTime" + this.SelectedStockTakeId.ToString();
                bool isDownload = DependencyService.Get<IStoreToLocal>().IsStored(key);
                // Offline with a cached copy, the rows read above are shown. Offline without one,
                // the connectivity check further down also fails, so nothing is loaded and no
                // message is shown.
                if (!CrossConnectivity.Current.IsConnected && isDownload)
                {
                    ProductList = MainproductList = new System.Collections.ObjectModel.ObservableCollection<Models.Product.ProductStockDto>(productList);
                }
                else
                {
                    int maxResultCount = 100;
                    PagedSortedAndFilteredInputDto productFilter = new PagedSortedAndFilteredInputDto
                    {
                        filter = "",
                        sorting = "productName asc",
                        skipCount = 0,
                        maxResultCount = maxResultCount
                    };
                    using (new Busy(this))
                    {
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            try
                            {
                                ObservableCollection<ProductStockDto> totalProductList = new ObservableCollection<ProductStockDto>();

                                // The counted tab is loaded first; its first two pages go into
                                // totalProductList, which is passed on and filled in place.
                                ListResponseModel<ProductStockDto> productResponse = await stockServices.GetStockTakesPage(productFilter, this.SelectedStockTakeId, true);
                                if (productResponse != null)
                                {
                                    totalProductList = new ObservableCollection<ProductStockDto>(productResponse.result.items);
                                }
                                await GetMoreStockTakesByPaging(productResponse, totalProductList, true, true);
                                // The same filter, skip 0, is reused for the first uncounted page,
                                // whose rows are appended after the counted ones.
                                productResponse = await stockServices.GetStockTakesPage(productFilter, this.SelectedStockTakeId, false);
                                if (productResponse != null)
                                {
                                    foreach (ProductStockDto item in productResponse.result.items)
                                    {
                                        totalProductList.Add(item);
                                    }
                                }
                                // This call clears the cache again because isFirstCall is true, so
                                // the counted rows must still be in totalProductList to be saved
                                // with the uncounted ones. It ends by showing the uncounted rows.
                                await GetMoreStockTakesByPaging(productResponse, totalProductList, true, false);
                            }
                            catch (Exception)
                            {
                                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
                            }
                        }
                    }
                }
            }

         
        }
        private async System.Threading.Tasks.Task GetMoreData()
        {
            try
            {
                using (new Busy(this))
                {
                    // Null arguments make the paging use the tab's stored total and offset. Only
                    // the new page is saved, and the cache is not cleared.
                    await GetMoreStockTakesByPaging(null, null, false, ManageProductPage.IsAllCounted);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Called with a first-page response and the items gathered so far; with null arguments it
        /// only fetches the next page using the tab's stored total and offset. isFirstCall clears
        /// the cached items for this stock count before saving, and isCountedList picks the tab: its
        /// lines, its total, its offset, its "more data" flag and the rows shown after saving.
        /// </summary>
        private async System.Threading.Tasks.Task GetMoreStockTakesByPaging(ListResponseModel<ProductStockDto> productResponse, ObservableCollection<ProductStockDto> totalProductList, bool isFirstCall = false,bool isCountedList = false)
        {
            try
            {
                if (totalProductList == null)
                {
                    totalProductList = new ObservableCollection<ProductStockDto>();
                }
                int maxResultCount = 100;
                // Each tab keeps its own total, as it keeps its own offset: CountedTotalRecord for
                // counted, TotalRecord for uncounted.
                int totalRecord = isCountedList ? CountedTotalRecord : TotalRecord;

                // A usable first-page response resets the tab's total; otherwise, as from
                // GetMoreData, the stored total is used unchanged.
                if (productResponse != null && productResponse.success && productResponse.result != null && productResponse.result.totalCount > 0)
                {
                    totalRecord = productResponse.result.totalCount;
                    // With totalCount 80, the whole tab came in the first page: it is saved and
                    // nothing more is fetched, and the tab's flags and offset stay as they were.
                    if (totalRecord <= maxResultCount)
                    {
                        await SaveInLocalDatabase(isFirstCall, totalProductList, isCountedList);
                        return;
                    }
                    else
                    {
                        // The tab's total then counts what is left after the first page:
                        // totalCount 250 leaves 150. Less the tab's offset, it is what is left
                        // before each later page, and more data is flagged while that exceeds 100.
                        totalRecord = totalRecord - maxResultCount;
                    }
                    if (isCountedList)
                        CountedTotalRecord = totalRecord;
                    else
                        TotalRecord = totalRecord;
                }

                    // Worked case with totalCount 250: first call, 100 >= 150 - 0 fails, so more
                    // data is flagged and rows 100 to 199 are fetched. Next call, 100 >= 150 - 100
                    // holds, so the flag clears and rows 200 to 249 are fetched.
                    if (maxResultCount >= totalRecord - (isCountedList ? this.CountedSkipcount : this.Skipcount))
                    {
                    if (isCountedList)
                    {
                        this.IsMoreCountedDataAvailable = false;
                    }
                    else
                    {
                        this.IsMoreUnCountedDataAvailable = false;
                    }
                        IsMoreDataAvailable = false;
                    }
                    else
                    {
                    if (isCountedList)
                    {
                        this.IsMoreCountedDataAvailable = true;
                    }
                    else
                    {
                        this.IsMoreUnCountedDataAvailable = true;
                    }
                        IsMoreDataAvailable = true;
                    }

                // Each tab pages on its own offset (Skipcount for uncounted, CountedSkipcount for
                // counted): each call asks for the page 100 past it, and moves it there only once
                // that page is saved, so a page that fails is asked for again.
                PagedSortedAndFilteredInputDto productFilter = new PagedSortedAndFilteredInputDto
                {
                    filter = "",
                    sorting = "productName asc",
                    skipCount = (isCountedList ? this.CountedSkipcount : this.Skipcount) + maxResultCount,
                    maxResultCount = maxResultCount
                };
                // A response with a null result throws here, and the catch below shows the error
                // without saving or moving the offset.
                productResponse = await stockServices.GetStockTakesPage(productFilter, this.SelectedStockTakeId, isCountedList);
                if (productResponse != null)
                {
                    foreach (var item in productResponse.result.items)
                    {
                        totalProductList.Add(item);
                    }
                }
               
            // Saving also replaces ProductList and MainproductList with all cached rows for this
            // tab, not only the page just fetched.
            await SaveInLocalDatabase(isFirstCall, totalProductList, isCountedList);
                if (isCountedList)
                    CountedSkipcount = CountedSkipcount + maxResultCount;
                else
                    Skipcount = Skipcount + maxResultCount;

            }
            catch (Exception)
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
            }
        }

        /// <summary>
        /// Writes the rows to the on-device cache, then reloads the whole tab from the cache, so
        /// what is shown always matches what is stored.
        /// </summary>
        private async Task SaveInLocalDatabase(bool isFirstCall, ObservableCollection<ProductStockDto> totalProductList, bool isCountedList)
        {
            //Save data in local start
            if (isFirstCall)
            {
                // Clearing by stock count id on the first call keeps rows from an earlier load
                // from mixing with the new ones.
                await proStockDatabase.ClearAsync(this.SelectedStockTakeId);
            }
            await proStockDatabase.SaveItemListAsync(new ObservableCollection<Models.Product.ProductStockDto>(totalProductList));
            // 1 selects counted rows and 0 uncounted, which matches the 0 that LoadData passes for
            // its uncounted cache reads.
            var items = await proStockDatabase.GetItemsWithIsCounted(isCountedList ? 1 : 0, this.SelectedStockTakeId);

            items = items.OrderBy(x => x.ProductName).ToList();
            ProductList = MainproductList = new ObservableCollection<ProductStockDto>(items);
            // Sets the flag that lets LoadData later show this count offline.
            DependencyService.Get<IStoreToLocal>().SaveStored(true, key);
            //Save data in local end
        }
        /// <summary>
        /// Looks up this count's line for a scanned barcode on the server. It returns null when
        /// nothing matches, when the response has no result or items, or when the call throws.
        /// </summary>
        public async Task<ProductStockDto> GetStockTakeByBarcode(string barcode)
        {
            using (new Busy(this)) {
                try
                {
                    var items = await stockServices.GetStockTakeByBarcode(SelectedStockTakeId, barcode);
                    // FirstOrDefault gives null for an empty list, and only the first match is
                    // used when several lines share a barcode.
                    return items.result?.items?.FirstOrDefault();
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }
}
