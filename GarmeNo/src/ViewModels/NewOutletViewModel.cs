/*
 * Creates a stock take from what the page has set: the outlet at index SelectedPicker in
 * OutletList, the count type, the lock and zero-stock options, and the products in InventoryList.
 * CreateStockTake sends these through StockService. On success it stores the returned stock take
 * with StockDatabaseService, then pushes ManageProduct on Navigation, which must be set
 * beforehand. A null or unsuccessful reply shows the server's message or a generic one, and
 * exceptions go to Track.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GarmeNo.Helpers;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Stock;
using GarmeNo.Pages;
using GarmeNo.Servicies.Stock;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    /// <summary>
    /// Creates a stock take on the server for the chosen outlet, as a full count or for the chosen
    /// products, then opens it.
    /// </summary>
    public class NewOutletViewModel : ViewModel
    {
        public INavigation Navigation { get; set; }

        /// <summary>
        /// "true" for a full count, "false" for a partial one.
        /// </summary>
        public string CountTypeIsFull { get; set; }

        public List<OutletDto> OutletList { get; set; }

        public string RefName { get; set; }

        private int _selectedPicker;
        public int SelectedPicker
        {
            get { return _selectedPicker; }
            set
            {
                _selectedPicker = value;
                OnPropertyChanged("SelectedPicker");
            }
        }

        private bool _isUnlockToggled;
        public bool IsUnlockToggled
        {
            get { return _isUnlockToggled; }
            set
            {
                _isUnlockToggled = value;
                OnPropertyChanged("IsUnlockToggled");
            }
        }

        private int _selectedIndexPicker;
        /// <summary>
        /// 0 unlocks all items after the full count, 1 unlocks each item once it is counted.
        /// </summary>
        public int SelectedIndexPicker
        {
            get { return _selectedIndexPicker; }
            set
            {
                _selectedIndexPicker = value;
                OnPropertyChanged("SelectedIndexPicker");
            }
        }

        private bool _isOmitToggled;
        public bool IsOmitToggled
        {
            get { return _isOmitToggled; }
            set
            {
                _isOmitToggled = value;
                OnPropertyChanged("IsOmitToggled");
            }
        }

        public ObservableCollection<FilteredInventoryDto> InventoryList { get; set; }

        public ICommand CreateCommand { get; }

        public NewOutletViewModel()
        {
            // This value is sent below as isInventoryLocked, so with this default new stock takes
            // are locked unless the switch is turned off.
            IsUnlockToggled = true;
            InventoryList = new ObservableCollection<FilteredInventoryDto>();
            // Command does not await the async void method, which is why every exception is caught
            // inside it.
            CreateCommand = new Command(CreateStockTake);
        }

        async void CreateStockTake()
        {
            try
            {
                using (new Busy(this, true))
                {
                    // SelectedPicker starts at 0, so the first outlet is used until another is
                    // picked. A null OutletList or an index outside it, such as -1, throws here
                    // and goes to Track without an alert.
                    var outlet = OutletList[SelectedPicker];
                    // CountTypeIsFull must be exactly "true"; "True" or null send a partial count.
                    // Each product Value is parsed as an int: "12" and "40" send [12, 40], and an
                    // empty list sends none. A non-numeric Value throws before any request is
                    // made.
                    var response = await new StockService().CreateStockTake(new
                    {
                        refName = RefName,
                        outletId = outlet.Value,
                        isFullCount = CountTypeIsFull == "true",
                        isInventoryLocked = IsUnlockToggled,
                        lockRule = SelectedIndexPicker,
                        omitZeroInventory = IsOmitToggled,
                        productIds = InventoryList.Select(x => int.Parse(x.Value)).ToList()
                    });
                    if (response != null && response.success)
                    {
                        // The stock-take list reads this cache while the outlet stays the same.
                        await new StockDatabaseService().InsertItemAsync(response.result);
                        await Navigation.PushAsync(new ManageProduct(response.result.Id, outlet.DisplayText, response.result.CreationTime));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error_Title".Localize(), response?.error?.message ?? "SomethingWrong".Localize(), "Ok_Text".Localize());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Track();
            }
        }
    }
}
