/*
 * Backs a form for creating a product with a barcode, SKU, name, quantity and outlet. When the
 * page appears and an access token is stored, GetOutlets fills OutletList with outlet display
 * texts from the local outlet database and keeps the matching records in OutletDTO. CreateProduct
 * takes the outlet id from OutletDTO at SelectedPickerIndex, so both lists must keep the same
 * order. It then builds a ProductRequest and sends it through POService. On success it shows a
 * localized alert and resets the form; otherwise it shows the server's error text or a generic
 * message.
 */
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Models.Enum;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Product;
using GarmeNo.Pages;
using GarmeNo.Servicies.Purchase;
using GarmeNo.Services.Outlet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace GarmeNo.ViewModels
{
    public class AddProductViewModel : ViewModel
    {
        ObservableCollection<string> _outletList;
        /// <summary>
        /// Holds the outlet records in the same order as OutletList, so the display text at index i
        /// belongs to OutletDTO[i]. It stays null until GetOutlets has completed.
        /// </summary>
        public List<OutletDto> OutletDTO;
        public ObservableCollection<string> OutletList
        {
            get
            {
                return _outletList;
            }
            set
            {
                _outletList = value;
                OnPropertyChanged(nameof(OutletList));
            }
        }

        private string _barcode;
        public string Barcode
        {
            get { return _barcode; }
            set
            {
                _barcode = value;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        private string _sku;
        public string SKU
        {
            get { return _sku; }
            set
            {
                _sku = value;
                OnPropertyChanged(nameof(SKU));
            }
        }

        private string _productName;
        public string ProductName
        {
            get { return _productName; }
            set
            {
                _productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        private int _quantity;
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        private int _selectedPickerIndex;
        public int SelectedPickerIndex
        {
            get { return _selectedPickerIndex; }
            set
            {
                _selectedPickerIndex = value;
                OnPropertyChanged(nameof(SelectedPickerIndex));
            }
        }

        private bool _isBackVisible;

        public bool IsBackVisible
        {
            get { return _isBackVisible; }
            set
            {
                _isBackVisible = value;
                OnPropertyChanged(nameof(IsBackVisible));
            }
        }

        public ICommand LoginCommand { get; private set; }

        private string _selectedItem;

        public ICommand CreateProductCommand { get; private set; }

        public string SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// This private auto-property is the backing store for IsProductAddPermission.
        /// </summary>
        private bool _isProductAddPermission { get; set; }

        public bool IsProductAddPermission
        {
            get
            {
                return _isProductAddPermission;
            }
            set
            {
                _isProductAddPermission = value;
                OnPropertyChanged(nameof(IsProductAddPermission));
            }
        }

        public AddProductViewModel()
        {
            OutletList = new ObservableCollection<string>();

            IsBackVisible = false;
            LoginCommand = new Command(Login);
            // The quantity starts at 1, and CreateProduct sets it back to 1 after each successful
            // create.
            Quantity = 1;
            CreateProductCommand = new Command(async () => await CreateProduct());
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                GetOutlets();

                // The flag is true only when the granted permission names lack the product-create
                // permission. Without a token it is always false.
                IsProductAddPermission = !Settings.GrantedPermissionNames.Contains("Pages.Tenant.Products.Product.Create");
            }
            else
            {
                IsProductAddPermission = false;
            }
        }

        private async void Login()
        {
            try
            {
                // When offline the command does nothing, and any exception from navigation is
                // swallowed, so no message reaches the user.
                if (CrossConnectivity.Current.IsConnected)
                {
                    await App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new StoreNamePage()));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// As async void, this method is not awaited, so OutletList can still be empty when
        /// OnAppearing returns. Because of the emptiness check, outlets load once per view model,
        /// and later appearances reuse the list. An empty database leaves SelectedItem unset.
        /// </summary>
        private async void GetOutlets()
        {
            if (OutletList == null || OutletList.Count <= 0)
            {
                OutletDatabaseServices service = new OutletDatabaseServices();
                List<OutletDto> list = await service.GetItemsAsync();
                OutletDTO = list;
                foreach (var item in list)
                {
                    OutletList.Add(item.DisplayText);
                }

                if (OutletList.Count > 0)
                {
                    SelectedItem = OutletList[0];
                }
            }
        }

        public async Task CreateProduct()
        {
            POService service = new POService();
            try
            {
                // If outlets have not loaded yet, OutletDTO is null or the index is out of range.
                // The exception goes to the catch below and shows the generic error alert.
                int OutletId = OutletDTO[SelectedPickerIndex].Value;
                if (string.IsNullOrEmpty(Quantity.ToString()))
                {
                    Quantity = 0;
                }

                // An outlet whose Value is 0 is sent as outlet 1. For example, OutletDTO[2].Value
                // = 0 gives outletId 1, while Value = 5 is sent unchanged.
                ProductRequest productRequest = new ProductRequest
                {
                    id = 0,
                    productName = ProductName,
                    barCode = Barcode,
                    sku = SKU,
                    onHandstock = Quantity,
                    ProductFrom = EntityFrom.ScannerApp,
                    outletId = OutletId == 0 ? 1 : OutletId
                };
                // The busy scope covers the request and every alert shown in response to it.
                using (new Busy(this))
                {
                    var response = await service.CreatePOProduct(productRequest);
                    if (response.success)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("ProductCreateTitle"), LanguageExtension.Localize("ProductCreateMessage"), LanguageExtension.Localize("Ok_Text"));
                        // The chained assignment clears both SKU and ProductName.
                        SKU = ProductName = string.Empty;
                        Barcode = string.Empty;
                        Quantity = 1;
                        if (OutletList.Count > 0)
                        {
                            // A positive outlet id keeps the picker on the outlet just used;
                            // otherwise the picker returns to the first entry.
                            if (OutletId > 0)
                            {
                                SelectedItem = OutletList[SelectedPickerIndex];
                            }
                            else
                            {
                                SelectedItem = OutletList[0];
                            }
                        }
                    }
                    else
                    {
                        // If a failed response carries no error object, the dereference throws and
                        // the catch below shows the generic alert.
                        if (!string.IsNullOrEmpty(response.error.message))
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Error_Title"), response.error.message, LanguageExtension.Localize("Ok_Text"));
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("Something went wrong"), LanguageExtension.Localize("Ok_Text"));
                        }

                    }
                }
            }
            catch (Exception)
            {
                // Every failure ends here with the same message, whether it comes from the outlet
                // lookup, the request or an alert.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Error_Title"), LanguageExtension.Localize("Something went wrong"), LanguageExtension.Localize("Ok_Text"));
            }
        }
    }
}
