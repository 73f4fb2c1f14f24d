/*
 * Page where the user picks an outlet loaded from the local database, chooses between counting all
 * products or a specific list, and edits that list. The constructor takes the view model from the
 * BindingContext set in XAML and gives it this page's Navigation. OnAppearing resets the count
 * mode and fills the picker on the first appearance. The filter page and the list's delete action
 * both work on the view model's InventoryList.
 */
using System;
using System.Collections.Generic;
using GarmeNo.Helpers;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Stock;
using GarmeNo.Resources;
using GarmeNo.Services.Outlet;
using GarmeNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarmeNo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewOutletPage : NewOutletPageXaml
    {
        NewOutletViewModel viewModel;

        /// <summary>
        /// Display texts of the loaded outlets, in the same order as OutletList, used as the
        /// picker's items.
        /// </summary>
        private List<String> _outletTextList;
        public List<String> outletTextList
        {
            get
            {
                return _outletTextList;
            }
            set
            {
                _outletTextList = value;
                OnPropertyChanged("outletTextList");
            }
        }

        public NewOutletPage()
        {
            InitializeComponent();
            outletTextList = new List<string>();
            NavigationPage.SetHasNavigationBar(this, false);

            viewModel = (NewOutletViewModel)BindingContext;
            viewModel.Navigation = Navigation;
            // Kept as the strings "true" and "false" rather than a bool, matching
            // ProductTypeSelection.
            viewModel.CountTypeIsFull = "false";

            // Focusing the filter entry opens the product filter page rather than taking typed
            // text. It reads OutletList at SelectedPicker, so it opens only once OnAppearing has
            // loaded the outlets and one is selected.
            txtFilter.Focused += (object sender, FocusEventArgs e) =>
            {
                if (viewModel.OutletList == null || viewModel.SelectedPicker < 0 || viewModel.SelectedPicker >= viewModel.OutletList.Count)
                    return;
                Navigation.PushAsync(new FilterProductPage(viewModel.InventoryList,
                    viewModel.OutletList[viewModel.SelectedPicker].Value,viewModel.IsOmitToggled));
            };

            // Turning the switch on needs no confirmation. Turning it off asks the user to
            // confirm, and cancelling switches it back on.
            UnlockSwitch.Toggled += async (object sender, ToggledEventArgs e) =>
            {
               
                if (!UnlockSwitch.IsToggled)
                {
                    var answer = await DisplayAlert(LanguageExtension.Localize("AreYouSure"),
                        LanguageExtension.Localize("Result_IncorrectInventory"),
                        LanguageExtension.Localize("YesButtonText"),
                        LanguageExtension.Localize("CancelButtonText"));

                    if(!answer)
                    {
                        // Setting IsToggled back raises Toggled again, but the switch is then on,
                        // so no second alert appears.
                        UnlockSwitch.IsToggled = true;
                    }
                }
            };

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Each time the page appears, for example after returning from FilterProductPage, the
            // mode resets to specific products and CountTypeIsFull to "false".
            ProductTypeSelection(false);

            // The list starts empty in the constructor, so outlets are loaded on the first
            // appearance only. If the database returned no outlets, the load is tried again on
            // every appearance.
            if (outletTextList == null || outletTextList.Count <= 0)
            {
                OutletDatabaseServices outletDatabaseServices = new OutletDatabaseServices();
                List<OutletDto> outletsData = await outletDatabaseServices.GetItemsAsync();
                ViewModel.OutletList = outletsData;

                foreach (var item in outletsData)
                {
                    outletTextList.Add(item.DisplayText);
                }

                pickerOutlet.ItemsSource = outletTextList;
                // Preselects the first outlet so the filter entry has a selection to work with.
                if (outletTextList.Count > 0)
                {
                    pickerOutlet.SelectedItem = outletTextList[0];
                }
            }

        }
        void OnDelete(object sender, EventArgs args)
        {
            // The context menu's CommandParameter must be a FilteredInventoryDto, or the cast
            // throws.
            FilteredInventoryDto item = (FilteredInventoryDto)((MenuItem)sender).CommandParameter;
            viewModel.InventoryList.Remove(item);
        }

        void OnCloseClicked(object sender, EventArgs args)
        {
            // Closes the page by popping the modal stack, so the page is expected to have been
            // shown modally.
            Navigation.PopModalAsync();
        }
        void OnSpecificProductsClicked(object sender, EventArgs args)
        {
            ProductTypeSelection(false);
        }
        void OnAllProductsClicked(object sender, EventArgs args)
        {
            ProductTypeSelection(true);
        }

        /// <summary>
        /// The two buttons act as a segmented toggle: the selected one gets HeaderColor as its
        /// background and white text, and the other gets the reverse. The filter area is visible
        /// only in specific-products mode.
        /// </summary>
        void ProductTypeSelection(bool isAllProduct)
        {
            if (isAllProduct)
            {
                btnSpecificProducts.BackgroundColor = Colors.WhiteColor;
                btnAllProducts.BackgroundColor = Colors.HeaderColor;

                btnSpecificProducts.TextColor = Colors.HeaderColor;
                btnAllProducts.TextColor = Colors.WhiteColor;

                filterStackView.IsVisible = false;
                viewModel.CountTypeIsFull = "true";
            }
            else
            {
                btnSpecificProducts.BackgroundColor = Colors.HeaderColor;
                btnAllProducts.BackgroundColor = Colors.WhiteColor;

                btnSpecificProducts.TextColor = Colors.WhiteColor;
                btnAllProducts.TextColor = Colors.HeaderColor;

                filterStackView.IsVisible = true;
                viewModel.CountTypeIsFull = "false";
            }
            
        }
    }
}
