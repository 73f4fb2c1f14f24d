/*
 * Records a scanned barcode against the selected stock take and keeps the on-screen product list
 * and the local stock database in step. It also changes the layout on iOS when a row's entry gains
 * or loses focus. Testing looks the barcode up in viewModel.ProductList, then in the local
 * database, and when signed in also through the view model's stock-take lookup. A match has its
 * count raised and is saved. An unmatched scan either becomes a new local row when signed out or
 * flashes noMatchView when signed in.
 */
using GarmeNo.Models.Product;
using GarmeNo.Servicies;
using GarmeNo.Servicies.Product;
using GarmeNo.UserControls;
using GarmeNo.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using GarmeNo.Services;
using GarmeNo.Models;

namespace GarmeNo.Pages
{
    public partial class ManageProduct : ManageProductPageXaml
    {
        private async void Testing(string barcode)
        {
            // When signed out, only local data is consulted, and an unknown barcode is still
            // recorded as a new row.
            if(!viewModel.IsAuthenticated)
            {
                var productStockDatabase = new ProStockDatabaseService();
                // An empty table gives DefaultIfEmpty's 0, so the first new row gets Id 1; stored
                // Ids 3 and 7 give 8.
                var itemList = await productStockDatabase.GetItemsAsync();
                // Built up front but used only when no list or database match exists. Its Id is
                // one more than the highest stored Id, so it stays unique when rows are deleted.
                var newProduct = new ProductStockDto()
                {
                    Id = itemList.Select(x => x.Id).DefaultIfEmpty().Max() + 1,
                    StockTakeId = viewModel.SelectedStockTakeId,
                    ActualCounted = 1,
                    Iscounted = true,
                    IsCurrentlyUpdate = true,
                    Barcode = barcode
                };
                ProStockDatabaseService databaseService = new ProStockDatabaseService();
                // The shown list is checked first so the object bound to the UI is the one
                // updated; the database lookup, scoped by SelectedStockTakeId, covers items not in
                // the list.
                var product = viewModel.ProductList.Where(x => x.Barcode == barcode).FirstOrDefault();

                if (product == null)
                {
                    var item = await databaseService.GetItemWithBarcode(barcode, viewModel.SelectedStockTakeId);
                    product = item;
                }

                if (product != null)
                {
                    // Each scan adds one to the count, so 4 becomes 5, and the two flags mark the
                    // row as touched.
                    product.ActualCounted += 1;
                    product.Iscounted = true;
                    product.IsCurrentlyUpdate = true;
                    // If IsAllCounted is false, a counted item leaves the list.
                    if (IsAllCounted == false)
                    {
                        viewModel.ProductList.Remove(viewModel.ProductList.Where(x=>x.Barcode == product.Barcode).FirstOrDefault());
                    }
                    else
                    {
                        // If IsAllCounted is true, a row with the same barcode is replaced in
                        // place, and an item loaded from the database (index -1) goes to the top.
                        var index = viewModel.ProductList.IndexOf(viewModel.ProductList.Where(x => x.Barcode == product.Barcode).FirstOrDefault());
                        if (index < 0)
                        {
                            viewModel.ProductList.Insert(0, product);
                        }
                        else
                        {
                            viewModel.ProductList[index] = product;
                        }
                    }
                    // Saving uses the proStockDatabase field, not the service instances created in
                    // this method.
                    await proStockDatabase.SaveItemAsync(product);
                }
                else
                {

                    newProduct.Iscounted = true;
                    newProduct.IsCurrentlyUpdate = true;
                    // A new row appears in the list only in the IsAllCounted view, and it is
                    // inserted into the database either way.
                    if (IsAllCounted == true)
                    {
                        viewModel.ProductList.Insert(0, newProduct); 
                    }
                    await proStockDatabase.InsertItemAsync(newProduct);
                }
            }
            else
            {
                var productStockDatabase = new ProStockDatabaseService();

                var product = viewModel.ProductList.Where(x => x.Barcode == barcode).FirstOrDefault();
                if(product == null )
                {
                    var item = await productStockDatabase.GetItemWithBarcode(barcode, viewModel.SelectedStockTakeId);
                    product = item;
                }
                // This third lookup runs only when signed in. Its result is kept only if
                // FoundProductInStockTake is set, and it is then tied to the selected stock take.
                if (product == null)
                {
                    var item = await viewModel.GetStockTakeByBarcode(barcode);
                    product = item;
                    if (product != null && product.FoundProductInStockTake)
                        product.StockTakeId = viewModel.SelectedStockTakeId;
                    else
                        product = null;
                }
                if (product != null)
                {
                    product.ActualCounted += 1;
                    product.Iscounted = true;
                    product.IsCurrentlyUpdate = true;
                    if (IsAllCounted == false)
                    {
                        viewModel.ProductList.Remove(viewModel.ProductList.Where(x => x.Barcode == product.Barcode).FirstOrDefault());
                    }
                    else
                    {
                        var index = viewModel.ProductList.IndexOf(viewModel.ProductList.Where(x => x.Barcode == product.Barcode).FirstOrDefault());
                        if(index < 0)
                        {
                            viewModel.ProductList.Insert(0, product);
                        }
                        else
                        {
                            viewModel.ProductList[index] = product;
                        }
                        
                    }
                    await proStockDatabase.SaveItemAsync(product);
                }
                else
                {
                    noMatchView.Opacity = 1;
                    // The opacity is already 1, so this fade shows no change and works as a
                    // 1.5-second pause before the notice is hidden.
                    await noMatchView.FadeTo(1, 1500);
                    noMatchView.Opacity = 0;
                }
            }
        }
        
        void UnFocused_Entry(object sender, FocusEventArgs e)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                // This restores the scanner row's 35-star share and undoes the collapse in
                // Focused_Entry.
                ScannerGridHeight.Height = new GridLength(35, GridUnitType.Star);
            }
        }

        void Focused_Entry(object sender, FocusEventArgs e)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                // The scanner row collapses so the list gets its space. Then the entry's whole
                // text is selected so new input replaces it, and the list scrolls to that row.
                ScannerGridHeight.Height = new GridLength(0, GridUnitType.Star);
                var entry = (Entry)sender;
                if (entry.BindingContext != null && entry.BindingContext is ProductStockDto)
                {
                    entry.CursorPosition = 0;
                    entry.SelectionLength = entry.Text.Length;
                    barcodeListView.ScrollTo(entry.BindingContext, ScrollToPosition.End, true);
                }
            }
        }
    }
}
