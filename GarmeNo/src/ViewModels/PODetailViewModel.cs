/*
 * Drives the screen for the lines of one purchase order. OnAppearing loads the order once through
 * POService by SelectedPOID. All lines go into MainPODetailList, and the not received ones go into
 * both TempPODetailList and the shown PODetailList. SearchCommand narrows the shown list from
 * TempPODetailList by FilterText, or restores it when the text is empty. UpdatePOItem posts a
 * single line. Exceptions from loading or sending are tracked, not thrown to the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GarmeNo.Helpers;
using GarmeNo.Models.Enum;
using GarmeNo.Models.PO;
using GarmeNo.Pages;
using GarmeNo.Servicies.Purchase;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    /// <summary>
    /// View model for the lines of one purchase order: loads them from the server once, splits
    /// them into not received and received, filters them and sends each received quantity.
    /// </summary>
    public class PODetailViewModel : ViewModel
    {
        #region private Properties
        /// <summary>
        /// Set to true in the constructor and cleared on the first OnAppearing, so LoadData runs at
        /// most once for each view model.
        /// </summary>
        private bool IsLoadedFirstTime;
        private string _outletName;
        private string _supplierName;
        private string _refNumber;
        private DateTime _creationTime;
        private POOrderStatus _status;
        private bool _isHeaderInfoAvailable;
        private string _filterText;
        private ObservableCollection<PurchaseOrderLineItem> _poDetailList;
        private POService poService;
        #endregion
        #region public properties
        public string OutletName
        {
            get => _outletName;
            set
            {
                _outletName = value;
                OnPropertyChanged("OutletName");
            }
        }
        public string SupplierName
        {
            get => _supplierName;
            set
            {
                _supplierName = value;
                OnPropertyChanged("SupplierName");
            }
        }
        public string RefNumber
        {
            get => _refNumber;
            set
            {
                _refNumber = value;
                OnPropertyChanged("RefNumber");
            }
        }
        public DateTime CreationTime
        {
            get => _creationTime;
            set
            {
                _creationTime = value;
                OnPropertyChanged("CreationTime");
            }
        }
        public POOrderStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged("Status");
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
        public string FilterText
        {
            get => _filterText;
            set
            {
                _filterText = value;
                OnPropertyChanged("FilterText");
            }
        }
        /// <summary>
        /// The order id sent to GetPurchaseOrderDetail. It must be set before the page first
        /// appears, because a later change never triggers a reload.
        /// </summary>
        public int SelectedPOID { get; set; }
        public string BackOrderBarCode { get; set; }
        public PODetailPage PODetailPage;

        /// <summary>
        /// Every line of the order.
        /// </summary>
        public ObservableCollection<PurchaseOrderLineItem> MainPODetailList { get; set; }

        /// <summary>
        /// The current tab's lines before any filter.
        /// </summary>
        public ObservableCollection<PurchaseOrderLineItem> TempPODetailList { get; set; }

        /// <summary>
        /// The lines shown.
        /// </summary>
        public ObservableCollection<PurchaseOrderLineItem> PODetailList
        {
            get => _poDetailList;
            set
            {
                _poDetailList = value;
                OnPropertyChanged("PODetailList");
            }
        }
        #endregion
        #region commands
        public ICommand SearchCommand { get; }
        #endregion

        public PODetailViewModel()
        {
            poService = new POService();
            PODetailList = new ObservableCollection<PurchaseOrderLineItem>();
            SearchCommand = new Command(() =>
            {
                if (!string.IsNullOrEmpty(FilterText))
                {
                    FilterRecord(FilterText);
                }
                else
                {
                    // Restores the same TempPODetailList instance, not a copy. If no load has
                    // succeeded, this sets the shown list to null.
                    PODetailList = TempPODetailList;
                }
            });
            IsLoadedFirstTime = true;
        }

        /// <summary>
        /// The order loads only on the first appearance, so returning to the page keeps the lines
        /// and what was entered.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            if (IsLoadedFirstTime)
            {
                // Cleared before the await, so an appearance that comes while the order is still
                // loading does not start a second load.
                IsLoadedFirstTime = false;
                // Taken once, at the first appearance; signing in later does not change it here.
                IsHeaderInfoAvailable = IsAuthenticated;
                await LoadData();
            }
        }

        private async Task LoadData()
        {
            try
            {
                using (new Busy(this, true))
                {
                    var response = await poService.GetPurchaseOrderDetail(SelectedPOID);
                    // A null reply, a reply without success or a missing line list leaves the
                    // lists untouched. PODetailList then stays the empty collection from the
                    // constructor, and TempPODetailList stays null.
                    if (response != null && response.success && response.result?.purchaseOrderLineItems != null)
                    {
                        MainPODetailList = response.result.purchaseOrderLineItems;
                        // The page opens on the "Not Received" tab.
                        PODetailList = TempPODetailList = new ObservableCollection<PurchaseOrderLineItem>(MainPODetailList.Where(x => !x.isItemReceived));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Track();
            }
        }

        /// <summary>
        /// Shows the lines of the current tab whose title, SKU or barcode contains the text,
        /// ignoring case.
        /// </summary>
        public void FilterRecord(string filterText)
        {
            if (TempPODetailList == null)
            {
                return;
            }
            // Builds a new collection each time, so TempPODetailList keeps the whole tab. For
            // example, the text "ab" matches a line titled "Tab Shirt". A line with a null title
            // can still match through its SKU or barcode.
            PODetailList = new ObservableCollection<PurchaseOrderLineItem>(TempPODetailList.Where(x =>
                Contains(x.title, filterText) || Contains(x.sku, filterText) || Contains(x.barCode, filterText)));
        }

        static bool Contains(string value, string filterText)
        {
            // A null field never matches. If filterText is empty, IndexOf returns 0, so every
            // non-null field matches; SearchCommand never passes empty text.
            return value != null && value.IndexOf(filterText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Sends one line's received quantity to the server. Null sends nothing: each line was
        /// sent when it changed.
        /// </summary>
        public async Task UpdatePOItem(PurchaseOrderLineItem item)
        {
            if (item == null)
            {
                return;
            }
            try
            {
                await poService.ReceivePurchaseOrderLineItem(item);
            }
            catch (Exception ex)
            {
                ex.Track();
            }
        }
    }
}
