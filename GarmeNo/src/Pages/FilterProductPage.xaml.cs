/*
 * Shows a product search list whose tapped rows are added to or removed from an inventory
 * collection supplied by the caller, so the caller sees the changes in its own collection. That
 * collection, the outlet id and the omit flag are also handed to the view model. The parameterless
 * constructor only builds the view and sets none of these. The search box gets focus each time the
 * page appears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using GarmeNo.ViewModels;
using GarmeNo.Models.Stock;

namespace GarmeNo.Pages
{
    public partial class FilterProductPage : FilterProductPageXaml
    {
        private ObservableCollection<FilteredInventoryDto> inventoryList;
        private FilterProductViewModel viewModel;

        public FilterProductPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model is the BindingContext the XAML sets up; the cast throws if it is
            // another type.
            viewModel = (FilterProductViewModel)BindingContext;
        }

        public FilterProductPage(ObservableCollection<FilteredInventoryDto> inventoryList, int outletId, bool isOmitToggled)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            viewModel = (FilterProductViewModel)BindingContext;

            this.inventoryList = inventoryList;
            viewModel.InventoryList = inventoryList;
            viewModel.OutletId = outletId;
            viewModel.IsOmitToggled = isOmitToggled;

            filterListView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;

                if (sender is ListView listView)
                    listView.SelectedItem = null;

                var item = (FilteredInventoryDto)e.Item;
                // Each tap flips the flag: the first tap sets it true and adds the item, the next
                // sets it false and removes it.
                item.IsVisible = !item.IsVisible;

                if (item.IsVisible)
                {
                    inventoryList.Add(item);
                }
                else
                {
                    // A new search gives new instances, so the product is found by its value.
                    inventoryList.Remove(inventoryList.FirstOrDefault(x => x.Value == item.Value));
                }

            };
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            txtFilter.Focus();
        }

        void OnCloseClicked(object sender, EventArgs args)
        {
            // The pop is not awaited, so the handler returns before the navigation ends.
            Navigation.PopAsync();
        }

    }
}
