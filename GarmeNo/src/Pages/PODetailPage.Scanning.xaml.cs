/*
 * Handles a barcode scan on the purchase order detail page: it beeps, vibrates and flashes, then
 * matches the scanned text against the full line list (MainPODetailList) and adjusts the shown
 * list (PODetailList). When not authenticated, lines match by title; when authenticated, they
 * match by barCode, are checked against the ordered quantity and are saved through
 * viewModel.UpdatePOItem. When IsAllReceived is false, a scanned line is removed from the shown
 * list; otherwise it stays in place or goes to the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

using GarmeNo.Interfaces;
using GarmeNo.Models.PO;
using GarmeNo.Helpers;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using GarmeNo.ViewModels;
using GarmeNo.Servicies.Product;
using GarmeNo.Models.Product;
using System.Runtime.CompilerServices;
using GarmeNo.Servicies;

namespace GarmeNo.Pages
{
    public partial class PODetailPage : PODetailPageXaml
    {

        private async void ScannerView_OnScanResult(ZXing.Result result)
        {
            // The body touches views and bound collections, so it runs on the main thread; the
            // outer handler does not await it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                DependencyService.Get<IPlayAndVibrate>().PlayBeepAndVibrate();

                // Opacity is set to 1 first, so the flash shows at once; the 300 ms fade-out
                // finishes before any matching starts.
                flashView.Opacity = 1.0;
                await flashView.FadeTo(1, 60);
                await flashView.FadeTo(0, 300);

                if (!viewModel.IsAuthenticated)
                {
                    var productStockDtoList = await new ProStockDatabaseService().GetItemsAsync();

                    // This line is used only when no title matches: it carries the selected order
                    // id, the scanned text as title and quantity 1.
                    var item = new PurchaseOrderLineItem()
                    {
                        id = viewModel.SelectedPOID,
                        title = result.Text,
                        quantity = 1,
                    };

                    item.IsCurrentlyUpdate = true;

                    var visibleLines = viewModel.PODetailList;

                    // checkedCount counts lines checked before a match; it equals MainPODetailList's
                    // length only when nothing matched.
                    int checkedCount = 0;
                    // The loop stops at the first title match, so when titles repeat only the
                    // first such line is bumped.
                    foreach (var line in viewModel.MainPODetailList)
                    {
                        if (line.title == item.title)
                        {
                            // Bumped before the line is removed or reassigned, so the list shows
                            // the new count; a line not shown is put at the top.
                            line.EnteredReceivedQty += 1;
                            if (!IsAllReceived)
                                visibleLines.Remove(line);
                            else
                            {
                                var index = visibleLines.IndexOf(line);
                                if (index < 0)
                                    visibleLines.Insert(0, line);
                                else
                                    visibleLines[index] = line;
                            }
                         
                            break;
                        }
                        checkedCount++;
                    }

                    // For example, with 3 lines and no match, checkedCount ends at 3 and the new
                    // line goes to the top, but only when IsAllReceived is true.
                    if (checkedCount == viewModel.MainPODetailList.Count && IsAllReceived)
                        visibleLines.Insert(0, item);
                }
                else
                {

                    try
                    {
                        
                        var visibleLines = viewModel.PODetailList;
                        // A null result means no line carries this barcode, which leads to the
                        // no-match branch.
                        var itemToUpdate = viewModel.MainPODetailList.Where(x => x.barCode == result.Text).FirstOrDefault();
                        
                        if (itemToUpdate != null)
                        {
                            // For example, with quantity 5 and EnteredReceivedQty 5 the second
                            // alert shows and the line stays unchanged.
                            if (itemToUpdate.quantity == 0)
                            {
                                await DisplayAlert("Error_Title".Localize(), "PleaseMakeOrder".Localize(), "Ok_Text".Localize());
                                return;
                            }
                            else if (itemToUpdate.quantity <= itemToUpdate.EnteredReceivedQty)
                            {
                                await DisplayAlert("Error_Title".Localize(), "TotalMustBeLessThanOrEqual".Localize(), "Ok_Text".Localize());
                                return;
                            }

                            itemToUpdate.isItemReceived = true;

                            itemToUpdate.IsCurrentlyUpdate = true;
                            // RaiseUpdate runs here, before the counters below change.
                            itemToUpdate.RaiseUpdate();

                            if (!IsAllReceived)
                                visibleLines.Remove(itemToUpdate);
                            else
                            {
                                var index = visibleLines.IndexOf(itemToUpdate);
                                if (index < 0)
                                    visibleLines.Insert(0, itemToUpdate);
                                else
                                    visibleLines[index] = itemToUpdate;
                            }

                            // For example, receivedQty 2 becomes 3 and EnteredReceivedQty rises by
                            // one, while remainingQty is set to 1 rather than decremented, before
                            // the line is sent to UpdatePOItem.
                            itemToUpdate.EnteredReceivedQty += 1;
                            itemToUpdate.remainingQty = 1;

                            itemToUpdate.receivedQty = itemToUpdate.receivedQty + 1;
                            await viewModel.UpdatePOItem(itemToUpdate);
                        }
                        else
                        {
                            // Because opacity is already 1, FadeTo(1, 1500) only holds the view
                            // visible for 1.5 s before it is hidden.
                            this.noMatchView.Opacity = 1.0;
                            await noMatchView.FadeTo(1, 1500);
                            this.noMatchView.Opacity = 0.0;
                        }
                       
                    }
                    catch (Exception)
                    {
                        // Any exception from matching, list edits or the update shows a generic
                        // alert; counters changed before the failure keep their new values.
                        await DisplayAlert("Error_Title".Localize(), "SomethingWrong".Localize(), "Ok_Text".Localize());
                    }
                }

            });


        }
    }
}
