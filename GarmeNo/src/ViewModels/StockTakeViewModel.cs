/*
 * Keeps the stock-take list screen in step with the sign-in state, the cached outlets and the
 * local stock-take table. OnAppearing decides which panels show, then fills AllstockTakeList from
 * the local table or through GetDataFromServer, and ChangeStockTakeView filters that full list by
 * status into StockTakeList, which the page binds to. RefreshCommand repeats the server load and
 * reapplies the current tab. When signed out, the add commands create a numbered local stock take
 * and open the product page for it; when signed in, PlusCommand opens outlet selection instead.
 * Settings is state shared with the rest of the app and is read and written throughout, including
 * the selected and previous outlet ids.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Stock;
using GarmeNo.Resources;
using GarmeNo.Services.Outlet;
using GarmeNo.Servicies;
using GarmeNo.Servicies.Stock;
using GarmeNo.Pages;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    /// <summary>
    /// Drives the stock-take list: signed in, counts come from the local cache for the selected
    /// outlet or from the server; signed out, only local counts are shown.
    /// </summary>
    public class StockTakeViewModel : ViewModel
    {
        /// <summary>
        /// AddStockTake sets this to true before it branches, and every ChangeStockTakeView call
        /// resets it to false, so it stays true only until the list is next rebuilt.
        /// </summary>
        public bool IsFromNewStockTake { get; set; }

        /// <summary>
        /// Local stock-take table, created once in the constructor and used by every load, clear,
        /// save and insert in this class.
        /// </summary>
        StockDatabaseService stockDatabase;
        private bool _isStockGridVisible { get; set; }
        public bool IsStockGridVisible
        {
            get { return _isStockGridVisible; }
            set
            {
                _isStockGridVisible = value;
                OnPropertyChanged("IsStockGridVisible");
            }
        }
        private bool _isCompletedTabVisible { get; set; }
        public bool IsCompletedTabVisible
        {
            get { return _isCompletedTabVisible; }
            set
            {
                _isCompletedTabVisible = value;
                OnPropertyChanged("IsCompletedTabVisible");
            }
        }
        private bool _isFilterVisible { get; set; }
        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set
            {
                _isFilterVisible = value;
                OnPropertyChanged("IsFilterVisible");
            }
        }
        private bool _isLoginGridVisible { get; set; }
        public bool IsLoginGridVisible
        {
            get { return _isLoginGridVisible; }
            set
            {
                _isLoginGridVisible = value;
                OnPropertyChanged("IsLoginGridVisible");
            }
        }
        private bool _isStockTakePermission { get; set; }
        public bool IsStockTakePermission
        {
            get { return _isStockTakePermission; }
            set
            {
                _isStockTakePermission = value;
                OnPropertyChanged("IsStockTakePermission");
            }
        }
        private string _userName { get; set; }
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }
        /// <summary>
        /// Label text such as "Active (3)", built in ChangeStockTakeView; it holds a string, not a
        /// number.
        /// </summary>
        private string _activeCount;
        public string ActiveCount
        {
            get { return _activeCount; }
            set
            {
                _activeCount = value;
                OnPropertyChanged("ActiveCount");
            }
        }

        private StockTakeDto _SelectedStocktake;
        public StockTakeDto SelectedStocktake
        {
            get { return _SelectedStocktake; }
            set
            {
                _SelectedStocktake = value;
                OnPropertyChanged("SelectedStocktake");
            }
        }
        /// <summary>
        /// Records which tab is shown so RefreshList can reapply the same status filter;
        /// OnAppearing resets it to the active tab on every appearance.
        /// </summary>
        private bool _isActiveSelected;
        public bool IsActiveSelected
        {
            get { return _isActiveSelected; }
            set
            {
                _isActiveSelected = value;
                OnPropertyChanged("IsActiveSelected");
            }
        }
        /// <summary>
        /// Filtered view of AllstockTakeList for the current tab. ChangeStockTakeView replaces the
        /// whole collection, while the add commands append new local rows to it directly.
        /// </summary>
        private ObservableCollection<StockTakeDto> _stockTakeList;
        public ObservableCollection<StockTakeDto> StockTakeList
        {
            get { return _stockTakeList; }
            set
            {
                _stockTakeList = value;
                OnPropertyChanged("StockTakeList");
            }
        }
        /// <summary>
        /// Unfiltered source for both tabs. OnAppearing sets it to null before loading, so it stays
        /// null when nothing is found or the load throws, and ChangeStockTakeView then leaves
        /// StockTakeList as it was.
        /// </summary>
        private ObservableCollection<StockTakeDto> _allstockTakeList;
        public ObservableCollection<StockTakeDto> AllstockTakeList
        {
            get { return _allstockTakeList; }
            set
            {
                _allstockTakeList = value;
                OnPropertyChanged("AllstockTakeList");
            }
        }

        /// <summary>
        /// Bound to the pull-to-refresh indicator; RefreshList clears it on both of its paths.
        /// </summary>
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }
        /// <summary>
        /// PlusCommand and AddCountCommand both create local counts when signed out; they differ in
        /// the reference name they use and in what they do when signed in.
        /// </summary>
        public ICommand PlusCommand { get; }
        public ICommand FilterCommand { get; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand AddCountCommand { get; }
        public ICommand LoginCommand { get; private set; }
        public ICommand ContactUsCommand { get; private set; }
        /// <summary>
        /// The login and stock grids both start visible; OnAppearing sets the correct visibility
        /// from the access token before the list loads.
        /// </summary>
        public StockTakeViewModel()
        {
            IsLoginGridVisible = true;
            IsStockGridVisible = true;
            IsFilterVisible = true;
            stockDatabase = new StockDatabaseService();
            IsStockTakePermission = false;
            IsCompletedTabVisible = true;

            // Writes the backing fields directly, so no property change is raised; both lists
            // start empty rather than null.
            InitiateStockObject();
            // Command<string> passes the binding's CommandParameter to Login as a string.
            LoginCommand = new Command<string>(Login);
            ContactUsCommand = new Command(ContactUsNavigation);
            AddCountCommand = new Command(AddCount);
            PlusCommand = new Command(AddStockTake);
            FilterCommand = new Command(FilterMenu);
            // RefreshList returns a Task, so it is wrapped in an async lambda to fit the Command's
            // action.
            RefreshCommand = new Command(async () => await RefreshList());
        }

        /// <summary>
        /// Only fills lists that are still null, so a second call keeps their existing contents.
        /// </summary>
        void InitiateStockObject()
        {
            if (_allstockTakeList == null)
            {
                _allstockTakeList = new ObservableCollection<StockTakeDto>();
            }
            if (_stockTakeList == null)
            {
                _stockTakeList = new ObservableCollection<StockTakeDto>();
            }
        }

        /// <summary>
        /// Visibility is set first from whether an access token exists, then the list is reloaded;
        /// any exception in the load is shown as a toast and leaves the list null.
        /// </summary>
        public async override void OnAppearing()
        {
            base.OnAppearing();
            // When signed in, the stock grid replaces the login panel, and the filter's visibility
            // then depends on how many outlets are cached.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                IsLoginGridVisible = false;
                IsStockGridVisible = true;
                IsFilterVisible = true;

                OutletDatabaseServices databaseOutlets = new OutletDatabaseServices();
                var outlets = await databaseOutlets.GetItemsAsync();
                // The outlet filter is shown only when more than one outlet is cached.
                if (outlets.Count <= 1)
                {
                    IsFilterVisible = false;
                }
                else
                {
                    IsFilterVisible = true;
                }
            }
            else
            {
                IsLoginGridVisible = true;
                IsStockGridVisible = false;
                IsFilterVisible = false;
            }
            // Rebuilt on each appearance so the label follows the current Settings.FullName.
            UserName = "User: " + Settings.FullName;
            IsActiveSelected = true;
            try
            {
                AllstockTakeList = null;
                if (!string.IsNullOrEmpty(Settings.AccessToken))
                {
                    IsCompletedTabVisible = true;
                    // The flag is true when the permission is absent, so it is the opposite of
                    // what its name suggests.
                    IsStockTakePermission = !Settings.GrantedPermissionNames.Contains("Pages.Tenant.Inventories.Stocktake");
                    // Key passed through to GetDataFromServer, which marks it as stored after
                    // saving items.
                    string stockTakeSaved = "StockTakeSaved";
                    // The cache is reused only while the outlet is unchanged; switching outlets
                    // records the new id and always reloads from the server.
                    if (Settings.SelectedOutletId == Settings.PreviousSelectedOutletId)
                    {
                        // Reads the cached rows for SelectedOutletId; a null or empty result falls
                        // back to the server load.
                        var result = await stockDatabase.GetItemsWithNameOrderAsync(Settings.SelectedOutletId);
                        if (result != null && result.Count > 0)
                        {
                            AllstockTakeList = new ObservableCollection<StockTakeDto>(result);
                        }
                        else
                        {
                            await GetDataFromServer(stockTakeSaved);
                        }
                    }
                    else
                    {
                        // The new outlet id is recorded before the load, so the next appearance
                        // takes the cache branch even if this server call fails.
                        Settings.PreviousSelectedOutletId = Settings.SelectedOutletId;
                        await GetDataFromServer(stockTakeSaved);
                    }
                }
                else
                {
                    // When signed out, every local row is loaded with no outlet filter, and the
                    // completed tab is hidden.
                    IsCompletedTabVisible = false;
                    var result = await stockDatabase.GetItemsAsync();
                    if (result != null && result.Count > 0)
                    {
                        AllstockTakeList = new ObservableCollection<StockTakeDto>(result);
                    }
                }

                // Signed out with local counts present, the list replaces the login panel and the
                // tenant name is cleared.
                if (string.IsNullOrEmpty(Settings.AccessToken) && AllstockTakeList != null)
                {
                    IsLoginGridVisible = false;
                    IsStockGridVisible = true;
                    Settings.TenantName = "";
                }

                // Always shows the active tab after a load, even if the completed tab was selected
                // before the page was left.
                ChangeStockTakeView(true);
            }
            catch (Exception e)
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
            }
        }
        /// <summary>
        /// Matches the signed-out branch of OnAppearing but does not reset AllstockTakeList or
        /// reapply the tab filter, so StockTakeList stays unchanged until ChangeStockTakeView runs.
        /// </summary>
        public async Task LoadDataWithoutLogin()
        {
            var result = await stockDatabase.GetItemsAsync();
            if (result != null && result.Count > 0)
            {
                AllstockTakeList = new ObservableCollection<StockTakeDto>(result);
            }
        }

        /// <summary>
        /// When signed out there is nothing to fetch, so the indicator is just cleared. When signed
        /// in, the server load always runs, whether or not the outlet changed, and the selected tab
        /// is then reapplied.
        /// </summary>
        async Task RefreshList()
        {
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                IsRefreshing = true;
                string stockTakeSaved = "StockTakeSaved";
                await GetDataFromServer(stockTakeSaved, true);
                ChangeStockTakeView(IsActiveSelected);
                IsRefreshing = false;
            }
            else
            {
                IsRefreshing = false;
            }

        }

        /// <summary>
        /// Fetches only the first 200 stock takes; more are never requested. On success the local
        /// table is wiped and replaced; an empty result also wipes it. Errors, including a null
        /// response or result, are shown as a toast and leave the cache as it was.
        /// </summary>
        async Task GetDataFromServer(string key, bool isRefresh = false)
        {
            try
            {
                StockService stockService = new StockService();

                // One page of 200 with skipCount 0, an empty filter, sorting "0" and the selected
                // outlet.
                int loadCountPaging = 200;
                PagedSortedAndFilteredInputDto pagedSortedAndFilteredInputDto = new PagedSortedAndFilteredInputDto { filter = "", sorting = "0", skipCount = 0, maxResultCount = loadCountPaging, outletId = Settings.SelectedOutletId };
                Root response = new Root();
                using (new Busy(this, true))
                {
                    response = await stockService.GetStockTakes(pagedSortedAndFilteredInputDto, 0);
                    if (response.result.items.Count > 0)
                    {
                        // The list is replaced before the table is cleared, so the screen shows
                        // server data even if the save that follows throws.
                        AllstockTakeList = new ObservableCollection<StockTakeDto>(response.result.items);
                        await stockDatabase.ClearAsync();
                        // The save result is only written to the console.
                        System.Console.WriteLine(await stockDatabase.SaveItemListAsync(AllstockTakeList));
                        // Marks this key as stored only when items were saved.
                        DependencyService.Get<Interfaces.IStoreToLocal>().SaveStored(true, key);
                    }
                    else
                    {
                        // Only the table is cleared here; AllstockTakeList keeps its previous
                        // value, which is null when called from OnAppearing.
                        await stockDatabase.ClearAsync();
                    }
                }
            }
            catch (Exception e)
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
            }
        }

        /// <summary>
        /// Status 0 is treated as active and 1 as completed. ActiveCount is only updated on the
        /// active tab, so it keeps its last value while the completed tab is shown.
        /// </summary>
        public void ChangeStockTakeView(bool isActive)
        {
            // Every rebuild clears the new-stock-take flag.
            IsFromNewStockTake = false;

            IsActiveSelected = isActive;
            if (isActive)
            {
                if (AllstockTakeList != null)
                {
                    // Example: rows with statuses 0, 0 and 1 give two active rows and an
                    // ActiveCount of "Active (2)"; rows with any other status appear on neither
                    // tab.
                    StockTakeList = new ObservableCollection<StockTakeDto>(AllstockTakeList.Where(x => x.Status == 0));
                    ActiveCount = "Active (" + StockTakeList.Count() + ")";
                }
            }
            else
            {
                // A null AllstockTakeList leaves StockTakeList as it was.
                if (AllstockTakeList != null)
                {
                    StockTakeList = new ObservableCollection<StockTakeDto>(AllstockTakeList.Where(x => x.Status == 1));
                }
            }
        }

        /// <summary>
        /// Opens the filter page modally inside its own NavigationPage.
        /// </summary>
        async void FilterMenu()
        {
            await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new FilterPage()));
        }
        /// <summary>
        /// Offline only: creates a local count. Signed in, it opens outlet selection only when
        /// connected and otherwise does nothing.
        /// </summary>
        async void AddStockTake()
        {
            try
            {
                // Set before the branch, so it is true even when signed in and offline, where no
                // page opens.
                IsFromNewStockTake = true;
                if (string.IsNullOrEmpty(Settings.AccessToken))
                {
                    StockTakeDto stockTake = new StockTakeDto();
                    var result = await stockDatabase.GetItemsAsync();

                    // Id is one more than the highest stored id (1 when there is none).
                    stockTake.Id = result.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
                    stockTake.OutletName = "";
                    // RefName is the local date and time as text, while CreationTime is stored in
                    // UTC.
                    stockTake.RefName = DateTime.Now.ToString();
                    stockTake.CreationTime = DateTime.Now.ToUniversalTime();

                    // The row is stored before the product page opens, and it is added to
                    // StockTakeList only after the modal push completes.
                    await stockDatabase.InsertItemAsync(stockTake);
                    await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new ManageProduct(stockTake.Id, stockTake.OutletName, stockTake.CreationTime)) { BarBackgroundColor = Colors.BarBackgroundColor, BarTextColor = Color.White });
                    StockTakeList.Add(stockTake);
                }
                else
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new NewOutletPage()) { BarBackgroundColor = Colors.BarBackgroundColor, BarTextColor = Color.White });
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including in the insert or the navigation, is dropped without a
                // message.
                return;
            }
        }

        /// <summary>
        /// The command parameter arrives as a string; only the exact value "true" opens signup,
        /// anything else opens store-name login. Nothing happens when offline.
        /// </summary>
        async void Login(string isSignup)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    if (isSignup == "true")
                    {
                        await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new SignupPage()));
                    }
                    else
                    {
                        await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new StoreNamePage()));
                    }
                }
            }
            catch (Exception e)
            {
                return;
            }
        }
        async void ContactUsNavigation()
        {
        }
        /// <summary>
        /// Like AddStockTake, but the reference name is the new id, and the server URL is changed
        /// before opening the product page.
        /// </summary>
        async void AddCount()
        {
            try
            {
                // When signed in, this command does nothing.
                if (string.IsNullOrEmpty(Settings.AccessToken))
                {
                    StockTakeDto stockTake = new StockTakeDto();
                    var result = await stockDatabase.GetItemsAsync();
                    // Uses the same max-plus-one numbering as AddStockTake, so ids from both
                    // commands share one sequence in the local table.
                    stockTake.Id = result.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
                    stockTake.CreationTime = DateTime.Now.ToUniversalTime();
                    stockTake.OutletName = "";
                    // The id as text becomes both RefName and the name passed to ManageProduct,
                    // where AddStockTake passes the empty OutletName.
                    stockTake.RefName = stockTake.Id.ToString();

                    await stockDatabase.InsertItemAsync(stockTake);
                    // Overwrites the shared server URL for every later call that reads
                    // Settings.ServerUrl.
                    Settings.ServerUrl = "https://ipad.vendor.example";
                    await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new ManageProduct(stockTake.Id, stockTake.RefName, stockTake.CreationTime)) { BarBackgroundColor = Colors.BarBackgroundColor, BarTextColor = Color.White });
                    StockTakeList.Add(stockTake);
                }
            }
            catch (Exception e)
            {
                return;
            }
        }
    }
}
