/*
 * Keeps POList filled with the purchase orders still to receive for Settings.SelectedOutletId,
 * newest first. While signed in, OnAppearing sets the permission overlay and reloads on every
 * appearance; when signed out it empties the list. RefreshCommand reloads and then ends the
 * pull-to-refresh indicator. LoadPurchaseOrders swaps in a new collection only on a full success,
 * then sets IsPopupGridVisible from the count, so the popup follows whatever list is left. Login
 * opens the store-name page modally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GarmeNo.Helpers;
using GarmeNo.Models.Enum;
using GarmeNo.Models.PO;
using GarmeNo.Pages;
using GarmeNo.Servicies.Purchase;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    /// <summary>
    /// Lists the purchase orders still to receive (ordered or partly received) for the selected
    /// outlet.
    /// </summary>
    public class ReceiveViewModel : ViewModel
    {
        private ObservableCollection<POResultItem> _poList;
        public ObservableCollection<POResultItem> POList
        {
            get { return _poList; }
            set
            {
                _poList = value;
                OnPropertyChanged("POList");
            }
        }

        private POResultItem _selectedPO;
        public POResultItem SelectedPO
        {
            get { return _selectedPO; }
            set
            {
                _selectedPO = value;
                OnPropertyChanged("SelectedPO");
            }
        }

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

        private bool _isPopupGridVisible;
        public bool IsPopupGridVisible
        {
            get { return _isPopupGridVisible; }
            set
            {
                _isPopupGridVisible = value;
                OnPropertyChanged("IsPopupGridVisible");
            }
        }

        private bool _isPOPermission;
        /// <summary>
        /// True when the purchase-order permission is missing, which shows the overlay.
        /// </summary>
        public bool IsPOPermission
        {
            get { return _isPOPermission; }
            set
            {
                _isPOPermission = value;
                OnPropertyChanged("IsPOPermission");
            }
        }

        public ICommand RefreshCommand { get; }
        public ICommand LoginCommand { get; }

        public ReceiveViewModel()
        {
            POList = new ObservableCollection<POResultItem>();
            LoginCommand = new Command(Login);
            RefreshCommand = new Command(async () =>
            {
                await LoadPurchaseOrders();
                // LoadPurchaseOrders catches its own exceptions, so the indicator is always turned
                // off, also after a failed load.
                IsRefreshing = false;
            });
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();
            if (IsAuthenticated)
            {
                // The orders are loaded even when the permission is missing; only the overlay
                // changes.
                IsPOPermission = !Settings.GrantedPermissionNames.Contains("Pages.Tenant.Inventories.PurchaseOrders");
                await LoadPurchaseOrders();
            }
            else
            {
                POList.Clear();
                // IsPopupGridVisible is left as the last load set it.
                IsPOPermission = false;
            }
        }

        async Task LoadPurchaseOrders()
        {
            try
            {
                using (new Busy(this, true))
                {
                    // Only one page is asked for: skipCount 0 with maxResultCount 100 returns at
                    // most the 100 newest orders, so a 101st order is never listed.
                    var response = await new POService().GetPurchaseOrders(new PORequest
                    {
                        outletId = Settings.SelectedOutletId,
                        StatusList = new List<POOrderStatus> { POOrderStatus.Ordered, POOrderStatus.Partial },
                        filter = "",
                        sorting = "creationTime desc",
                        skipCount = 0,
                        maxResultCount = 100
                    });
                    if (response != null && response.success && response.result?.items != null)
                    {
                        // A new collection replaces the old one, so bound views learn of it
                        // through the POList change. A failed reply, or one without items, keeps
                        // the previous list.
                        POList = new ObservableCollection<POResultItem>(response.result.items);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            // This runs outside the try, so it also runs after an exception. If the list is still
            // empty, for example after a failed first load, the popup shows.
            IsPopupGridVisible = POList.Count == 0;
        }

        /// <summary>
        /// Opens the store-name page modally only while a connection is present.
        /// </summary>
        private async void Login()
        {
            try
            {
                // When offline the command does nothing, and any exception from the push is
                // dropped without Track.
                if (CrossConnectivity.Current.IsConnected)
                {
                    await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new StoreNamePage()));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
