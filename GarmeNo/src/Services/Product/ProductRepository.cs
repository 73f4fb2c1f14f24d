/*
 * Pulls product and per-outlet stock data from the server and writes it to the local database
 * through ProductDatabaseServices. The two paged downloads first check connectivity. Each then
 * sends a small request to learn totalCount, starts every remaining 100-item page at once and
 * waits for all of them. Products gather in the shared downloadedProduct list and are saved in one
 * batch, while stock pages are saved one at a time after all have returned. Offline state and
 * failures are shown as toasts, and the public methods return false or null instead of throwing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Plugin.Connectivity;
using GarmeNo.DataAccess;
using GarmeNo.Helpers;
using GarmeNo.Interfaces;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Models.Inventories;

namespace GarmeNo.Services.Product
{
    public class ProductRepository
    {
        ProductDatabaseServices database;
        ProductServices service;
        /// <summary>
        /// Page results from one DownloadProducts call collect here. It is set back to null after
        /// they are saved or the call fails, so the next call starts empty.
        /// </summary>
        List<ProductDto> downloadedProduct;

        public ProductRepository()
        {
            database = new ProductDatabaseServices();
            service = new ProductServices();
        }

        /// <summary>
        /// Returns true only when the server reports success with a positive total and every page
        /// task finishes. With no lastSyncDate, the filter uses five years before the current UTC
        /// time.
        /// </summary>
        public async Task<bool> DownloadProducts(int outletId, string filter = "", DateTime? lastSyncDate = null)
        {
            ListResponseModel<ProductDto> result = new ListResponseModel<ProductDto>();
            if (lastSyncDate == null)
            {
                lastSyncDate = DateTime.Now.ToUniversalTime().AddYears(-5);
            }

            // The first request asks for a single item, only to read totalCount. The page size
            // becomes 100 after that.
            int MAX_RESULT = 1;
            ProductFilterModel productFilter = new ProductFilterModel
            {
                modifiedDateTime = lastSyncDate.Value,
                maxResultCount = MAX_RESULT,
                skipCount = 0,
                outletId = outletId,
                filter = filter,
                sorting = "0"
            };

            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    result = await service.GetAllProducts(productFilter);
                    // A null result, success false or a zero total falls to the else branch. That
                    // branch shows the server's message if there is one, and the method ends with
                    // false.
                    if (result != null && result.success && result.result != null && result.result.totalCount > 0)
                    {
                        if (result.result.items.Count > 0)
                        {
                            if (downloadedProduct == null)
                            {
                                downloadedProduct = new List<ProductDto>();
                            }
                            downloadedProduct.AddRange(result.result.items);
                        }
                        int count = result.result.totalCount;

                        int pageCount = 1;
                        MAX_RESULT = 100;
                        if (count > MAX_RESULT)
                        {
                            // With count 250, count / MAX_RESULT is integer division and gives 2,
                            // Ceiling keeps 2, and the next line makes it 3. With count 100 or
                            // less, pageCount stays 1.
                            pageCount = (int)Math.Ceiling((double)(count / MAX_RESULT));
                            pageCount = pageCount + 1;
                        }
                        List<Task> taskLists = new List<Task>();
                        // The loop can run pageCount + 1 times, but the break below stops it at
                        // the first offset past count. For 250, offsets 0, 100 and 200 start
                        // requests and 300 ends the loop. For 50, only offset 0 does.
                        for (int i = 0; i <= pageCount; i++)
                        {
                            var skipCount = i * MAX_RESULT;
                            if (skipCount > count)
                            {
                                break;
                            }
                            ProductFilterModel productFilterModel =
                            Helpers.Extensions.Copy<ProductFilterModel>(productFilter);
                            // The first request already collected the item at position 0, so each
                            // page starts one past its offset: page 0 from 1, page 1 from 101.
                            productFilterModel.skipCount = skipCount + 1;
                            productFilterModel.maxResultCount = MAX_RESULT;

                            // The task is started but not awaited here, so all pages are in flight
                            // together and each appends to downloadedProduct.
                            var taskLine = DownladProducts(productFilterModel);
                            taskLists.Add(taskLine);
                        }

                        // The batch is saved only after every page task has finished. A failing
                        // page fails this wait, and nothing of the batch is saved.
                        await Task.WhenAll(taskLists.ToArray());
                        if (downloadedProduct != null && downloadedProduct.Count > 0)
                        {
                            // Distinct drops repeated entries as ProductDto equality defines them
                            // before the batch is written.
                            database.UpdateAllProducts(downloadedProduct.Distinct().ToList());
                            downloadedProduct = null;
                        }
                        return true;
                    }
                    else
                    {
                        if (result != null && result.error != null && result.error.message != null)
                        {
                            App.Instance.Hud.DisplayToast(result.error.message, Interfaces.HUDStatusType.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    downloadedProduct = null;
                    ex.Track();
                    // The tracked exception is not shown to the user; only a localized generic
                    // message is, and the method then returns false.
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                }
            }
            else
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
            }

            return false;
        }

        /// <summary>
        /// Fetches one page and saves its items at once instead of collecting them. It returns true
        /// whether or not the page had items, and exceptions pass to the caller.
        /// </summary>
        private async Task<bool> DownladAndInsertProducts(ProductFilterModel filterRequest)
        {
            var response = await service.GetAllProducts(filterRequest);
            if (response != null && response.result != null && response.result.items.Count > 0)
            {
                database.UpdateAllProducts(response.result.items);
            }
            return true;
        }

        /// <summary>
        /// Fetches one page and appends its items to downloadedProduct. Exceptions are tracked and
        /// rethrown, so the caller's Task.WhenAll fails with them.
        /// </summary>
        private async Task DownladProducts(
          ProductFilterModel filterRequest
        )
        {
            try
            {
                var response = await service.GetAllProducts(filterRequest);
                if (response != null && response.result != null && response.result.items.Count > 0)
                {
                    if (downloadedProduct == null)
                    {
                        downloadedProduct = new List<ProductDto>();
                    }
                    downloadedProduct.AddRange(response.result.items);
                }
            }
            catch (Exception ex)
            {
                ex.Track();
                throw;
            }
        }

        /// <summary>
        /// Follows the same connectivity, error and true/false rules as DownloadProducts. The
        /// difference is that the first request asks for 8 items and every page is saved straight
        /// to the stock table instead of being gathered in a field.
        /// </summary>
        public async Task<bool> DownloadProductStocks(int outletId, string filter = "", DateTime? lastSyncDate = null)
        {
            ListResponseModel<ProductOutletDto> products = new ListResponseModel<ProductOutletDto>();
            if (lastSyncDate == null)
            {
                lastSyncDate = DateTime.Now.ToUniversalTime().AddYears(-5);
            }

            int MAX_RESULT = 8;

            // The filter is typed as the base PagedSortedAndFilteredInputDto, which is the type
            // GetOutletProductStock and the copy below take.
            PagedSortedAndFilteredInputDto productFilter = new ProductFilterModel
            {
                modifiedDateTime = lastSyncDate.Value,
                maxResultCount = MAX_RESULT,
                skipCount = 0,
                outletId = outletId,
                filter = filter,
                sorting = "0"
            };
            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    products = await service.GetOutletProductStock(productFilter);
                    if (products != null && products.success && products.result != null && products.result.totalCount > 0)
                    {
                        if (products.result.items.Count > 0)
                        {
                            // Only stocks with a positive ProductId are saved. The first request's
                            // stocks are written before the other pages are requested.
                            database.UpdateAllProductStocks(products.result.items.Where(x => x.ProductId > 0));
                        }

                        int count = products.result.totalCount;
                        int pageCount = 1;
                        MAX_RESULT = 100;
                        if (count > MAX_RESULT)
                        {
                            // With count 250, 250 / 100 is 2 by integer division and Ceiling keeps
                            // 2, so the loop runs for i from 0 to 2. A count of 100 or less leaves
                            // pageCount at 1, and the loop still runs for i 0 and 1.
                            pageCount = (int)Math.Ceiling((decimal)(count / MAX_RESULT));
                        }
                        List<Task<ListResponseModel<ProductOutletDto>>> tasks = new List<Task<ListResponseModel<ProductOutletDto>>>();
                        for (int i = 0; i <= pageCount; i++)
                        {
                            var productFilterModel =
                                Helpers.Extensions.Copy<PagedSortedAndFilteredInputDto>(productFilter);
                            // Page i starts at offset i * 100 + 1, which gives 1, 101 and 201 in
                            // the count-250 example. Nothing stops the loop at count, so the last
                            // request can come back empty; the save loop then skips it.
                            productFilterModel.skipCount = (i * MAX_RESULT) + 1;
                            productFilterModel.maxResultCount = MAX_RESULT;
                            var task = service.GetOutletProductStock(productFilterModel);
                            tasks.Add(task);
                        }
                        // Waits for every page request to finish, then saves each page as the first.
                        await Task.WhenAll(tasks.ToArray());
                        foreach (var page in tasks)
                        {
                            // Reading Result does not block, because WhenAll has completed every
                            // task. If any request threw, WhenAll threw first and the catch showed
                            // a toast, so only the first request's stocks were saved.
                            if (page.Result != null && page.Result.result != null && page.Result.result.items.Count > 0)
                            {
                                database.UpdateAllProductStocks(page.Result.result.items.Where(x => x.ProductId > 0));
                            }
                        }

                        return true;
                    }
                    else
                    {
                        if (products != null && products.error != null && products.error.message != null)
                        {
                            App.Instance.Hud.DisplayToast(products.error.message, Interfaces.HUDStatusType.Error);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.Track();
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                }
            }
            else
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
            }

            return false;
        }

        /// <summary>
        /// Fetches every outlet stock of one product in a single request, saves it and returns the
        /// same collection. It returns null when offline, on an unsuccessful response or on an
        /// exception.
        /// </summary>
        public async Task<ObservableCollection<ProductOutletDto>> DownloadProductStocksByProductId(int productId)
        {
            ResponseModel<InventoryDto> productOutlets = new ResponseModel<InventoryDto>();

            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    try
                    {
                        productOutlets = await service.GetProductStocks(productId);
                        if (productOutlets != null && productOutlets.success && productOutlets.result != null)
                        {
                            database.UpdateAllProductStocks(productOutlets.result.Stocks);
                            return productOutlets.result.Stocks;
                        }
                        else if (productOutlets != null && productOutlets.error != null && productOutlets.error.message != null && !string.IsNullOrEmpty(productOutlets.error.message))
                        {
                            App.Instance.Hud.DisplayToast(productOutlets.error.message, HUDStatusType.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.Track();
                        App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), Interfaces.HUDStatusType.Error);
                    }
                }
                else
                {
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
                }
            }
            catch (Exception ex)
            {
                // The outer catch only tracks the exception. It covers anything thrown outside the
                // inner try, such as by the connectivity check or the offline toast, and shows no
                // message.
                ex.Track();
            }

            return null;
        }
    }
}
