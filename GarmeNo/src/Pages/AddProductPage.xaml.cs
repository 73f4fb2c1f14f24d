/*
 * Lets a user enter a product's barcode, SKU, name and counted quantity, then either hands the
 * product to a stock count or asks the view model to create it. The constructor stores or creates
 * the working ProductStockDto. SetTitle shows the product form when an access token exists or the
 * page came from a stock count, and a login prompt otherwise. The plus and minus buttons keep the
 * count label, the product's ActualCounted and the view model's Quantity in step. LoggedIn may
 * re-run the appearing logic, then resets the form fields.
 */
using FFImageLoading.Forms;
using GarmeNo.Helpers;
using GarmeNo.Models.Product;
using GarmeNo.Resources;
using GarmeNo.Servicies.Product;
using GarmeNo.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddProductPage : AddProductPageXaml
    {
        /// <summary>
        /// When true, the form shows even without an access token, the outlet section is hidden and
        /// the back button is shown.
        /// </summary>
        public bool IsNavigateFromStockCount { get; set; }
        /// <summary>
        /// Working product that Done passes to AddProductToList; after the parameterless
        /// constructor it stays null until plus or minus creates one.
        /// </summary>
        private ProductStockDto product;
        /// <summary>
        /// Set by OnDisappearing and read by LoggedIn to decide whether to call the appearing logic
        /// directly.
        /// </summary>
        private bool isDisAppearCalledEver;
        /// <summary>
        /// Event delegate to process the products and update the product list
        /// </summary>
        public event ProcessProductDelegate AddProductToList;

        /// <summary>
        /// Initializes a new "blank" instance of the <see cref="AddProductPage"/> class.
        /// </summary>
        public AddProductPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddProductPage"/> class.
        /// </summary>
        /// <param name="product">The product that we want to add.</param>
        /// <param name="isNavigateFromStockCount">Whether the page was opened from a stock count.</param>
        public AddProductPage(ProductStockDto product, bool isNavigateFromStockCount = false)
        {
            InitializeComponent();
            // Must be set before SetTitle runs, because SetTitle reads it to choose which grid to
            // show.
            IsNavigateFromStockCount = isNavigateFromStockCount;
            if (product == null)
            {
                // A missing product starts with a count of one.
                this.product = new ProductStockDto() { ActualCounted = 1 };
            }
            else
            {
                this.product = product;
            }
            // The returned title is ignored here; only the visibility changes take effect until
            // OnAppearing assigns the title.
            SetTitle(true);
            InitializeViews();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance, so a token obtained while the page was hidden switches it
            // from the login grid to the product grid.
            this.Title = SetTitle(false);
        }

        private string SetTitle(bool isLogin = true)
        {
            // Both branches return the same title and differ only in which grid is visible.
            if (!string.IsNullOrEmpty(Settings.AccessToken) || IsNavigateFromStockCount)
            {
                ProductsGrid.IsVisible = true;
                LoginOptionGrid.IsVisible = false;
                if (IsNavigateFromStockCount)
                {
                    OutletStackLayout.IsVisible = false;
                    ViewModel.IsBackVisible = true;
                }
                else
                {
                    OutletStackLayout.IsVisible = true;
                    ViewModel.IsBackVisible = false;
                }
                return "Products";
            }
            else
            {
                ProductsGrid.IsVisible = false;
                LoginOptionGrid.IsVisible = true;
                return "Products";
            }
        }

        private void InitializeViews()
        {
        }

        async void OnDoneClicked(object sender, EventArgs args)
        {
            // The checks run in the order barcode, SKU, name, so only the first blank field is
            // reported before the handler returns.
            if (string.IsNullOrEmpty(ViewModel.Barcode) || string.IsNullOrWhiteSpace(ViewModel.Barcode))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Barcode_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.SKU) || string.IsNullOrWhiteSpace(ViewModel.SKU))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("SKU_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.ProductName) || string.IsNullOrWhiteSpace(ViewModel.ProductName))
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(LanguageExtension.Localize("Warning_Title"), LanguageExtension.Localize("Product_EmptyMessage"), LanguageExtension.Localize("Ok_Text"));
                return;
            }
            if (IsNavigateFromStockCount)
            {
                // In stock-count mode the product is not created through the view model; it is
                // numbered from the stored items and given to the AddProductToList subscriber.
                ProStockDatabaseService pdservice = new ProStockDatabaseService();
                List<ProductStockDto> stockDtos = await pdservice.GetItemsAsync();
                // Id is one more than the highest stored Id, so it stays unique when rows have
                // been deleted.
                product.Id = stockDtos.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
                // Barcode and name are read from the entry controls, not from the view model
                // fields checked above.
                product.Barcode = skuBarcodeEntry.Text;
                product.ProductName = productEntry.Text;
                int actualCount;
                // A label that does not parse as an integer is stored as a count of zero.
                if (int.TryParse(lblCount.Text, out actualCount))
                {
                    product.ActualCounted = actualCount;
                }
                else
                {
                    product.ActualCounted = 0;
                }
                // Raising the event with no subscriber would throw, so the opener must attach a
                // handler first; the modal page closes only after the handler returns.
                AddProductToList(product);
                await this.Navigation.PopModalAsync();

            }
            else
            {
                await ViewModel.CreateProduct();
            }
        }

        void OnCloseClicked(object sender, EventArgs args)
        {
            this.Navigation.PopModalAsync();
        }

        void OnMinusClicked(object sender, EventArgs args)
        {
            // Covers the parameterless-constructor path, where product is never assigned.
            if (product == null)
            {
                product = new ProductStockDto();
            }
            string count = lblCount.Text;
            int countValue = 0;
            // Minus reads the label, not Quantity, and clamps at zero: "3" becomes 2 and "0" stays
            // 0; an unparsable label changes nothing.
            if (int.TryParse(count, out countValue))
            {
                countValue--;
                if (countValue < 0)
                {
                    countValue = 0;
                }
                lblCount.Text = countValue.ToString();
                product.ActualCounted = countValue;
                ViewModel.Quantity = countValue;
            }
        }

        void OnPlusClicked(object sender, EventArgs args)
        {
            if (product == null)
            {
                product = new ProductStockDto() { ActualCounted = 0 };
            }
            // Plus works from ViewModel.Quantity, not the label, so any drift is overwritten: with
            // Quantity 1, one press gives 2 in all three places.
            ViewModel.Quantity++;
            product.ActualCounted = ViewModel.Quantity;
            lblCount.Text = (ViewModel.Quantity).ToString();
        }

        void lblCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the label resets it to "0" so minus can still parse it; the re-raised event
            // sees "0" and does nothing.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                lblCount.Text = "0";
            }
        }

        protected override void OnDisappearing()
        {
            isDisAppearCalledEver = true;
            base.OnDisappearing();
        }

        public void LoggedIn()
        {
            // The page's and the view model's appearing logic is called directly only on Android
            // and only while the page has never disappeared.
            if (Device.RuntimePlatform == Device.Android && isDisAppearCalledEver == false)
            {
                OnAppearing();
                ViewModel.OnAppearing();
            }
            // Clears all three text fields in one chained assignment; the quantity returns to one,
            // the same default count as a new product.
            ViewModel.Barcode = ViewModel.SKU = ViewModel.ProductName = string.Empty;
            ViewModel.Quantity = 1;
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PopModalAsync();
        }
        void ThanksButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Hides the overlay and the popup together.
            stackOurlayGrid.IsVisible = false;
            PopupStackLayout.IsVisible = false;
        }
    }
}
