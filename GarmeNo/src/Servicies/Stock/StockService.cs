/*
 * Wraps the back office's stock-take and inventory endpoints with one POST per method, each
 * through its own GenericRestfulCrudHttpClient that is disposed when the call ends. Query values
 * are appended to the path, and the body is the given input or null. Update, delete-count and
 * search return null, null and an empty model after a toasted failure; the other five have no try
 * and pass exceptions on.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Interfaces;
using GarmeNo.Models.Common;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Product;
using GarmeNo.Models.Stock;

namespace GarmeNo.Servicies.Stock
{
    /// <summary>
    /// Stock-take calls to the back office. The methods whose callers catch nothing check the
    /// connection first and toast an exception, as the repositories do.
    /// </summary>
    public class StockService
    {
        public async Task<OutletRoot> GetOutlets()
        {
            using (var client = new GenericRestfulCrudHttpClient<OutletRoot>())
            {
                // Posts no body; the outlet list comes back inside OutletRoot.result.
                return await client.PostAsync("/api/services/app/outlet/GetOutletsForCombobox", null, "");
            }
        }

        /// <summary>
        /// Status 0 asks for stock takes in every status.
        /// </summary>
        public async Task<Root> GetStockTakes(PagedSortedAndFilteredInputDto input, int status)
        {
            using (var client = new GenericRestfulCrudHttpClient<Root>())
            {
                // status is appended as a query value, so status 2 gives GetStockTakes?status=2,
                // with paging and filter in the body.
                return await client.PostAsync("/api/services/app/stockTake/GetStockTakes?status=" + status, input, "");
            }
        }

        /// <summary>
        /// One page of a stock take's counted or uncounted lines.
        /// </summary>
        public async Task<ListResponseModel<ProductStockDto>> GetStockTakesPage(PagedSortedAndFilteredInputDto filter, int stockTakeId, bool isCounted)
        {
            using (var client = new GenericRestfulCrudHttpClient<ListResponseModel<ProductStockDto>>())
            {
                // A bool concatenates as True or False, so stockTakeId 5 with isCounted true gives
                // ?stockTakeId=5&isCounted=True.
                return await client.PostAsync("/api/services/app/stockTake/GetStockTakeDetails?stockTakeId=" + stockTakeId + "&isCounted=" + isCounted, filter, "");
            }
        }

        /// <summary>
        /// The stock take's line with this barcode, or no items when it has none.
        /// </summary>
        public async Task<ListResponseModel<ProductStockDto>> GetStockTakeByBarcode(int stockTakeId, string barcode)
        {
            using (var client = new GenericRestfulCrudHttpClient<ListResponseModel<ProductStockDto>>())
            {
                // The barcode is escaped so spaces and symbols survive the query: "A B" becomes
                // "A%20B", and a null barcode is sent as empty.
                return await client.PostAsync("/api/services/app/stockTake/GetStockTakeDetailByBarcode?stockTakeId=" + stockTakeId + "&barcode=" + Uri.EscapeDataString(barcode ?? ""), null, "");
            }
        }

        public async Task<ResponseModel<object>> UpdateStockTake(UpdateStockDTO dto)
        {
            try
            {
                // Checked before the call, so when offline the method toasts and returns null
                // without touching the network.
                if (CrossConnectivity.Current.IsConnected)
                {
                    using (var client = new GenericRestfulCrudHttpClient<ResponseModel<object>>())
                    {
                        return await client.PostAsync("/api/services/app/stockTake/UpdateStockTakeDetail", dto, "");
                    }
                }
                else
                {
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), HUDStatusType.Error);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the post is tracked and toasted, then control falls through
                // to return null.
                ex.Track();
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
            }
            // Reached only when offline or after an exception, because a successful post returns
            // from inside the using; callers must treat null as failure.
            return null;
        }

        /// <summary>
        /// Sets the line's count back to zero.
        /// </summary>
        public async Task<ResponseModel<object>> DeleteCountFromStockTake(int id)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    using (var client = new GenericRestfulCrudHttpClient<ResponseModel<object>>())
                    {
                        // The line is named only by id in the query; no body is posted.
                        return await client.PostAsync("/api/services/app/stockTake/DeleteCountFromStockTake?id=" + id, null, "");
                    }
                }
                else
                {
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), HUDStatusType.Error);
                }
            }
            catch (Exception ex)
            {
                ex.Track();
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
            }
            // As in UpdateStockTake, null here means offline or failed, not an empty result.
            return null;
        }

        /// <summary>
        /// Input: refName, outletId, isFullCount, isInventoryLocked, lockRule, omitZeroInventory
        /// and productIds (a partial count's products).
        /// </summary>
        public async Task<ResponseModel<StockTakeDto>> CreateStockTake(object input)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<StockTakeDto>>())
            {
                // input is typed as object and posted as is, so the caller controls every field
                // name.
                return await client.PostAsync("/api/services/app/stockTake/CreateStockTake", input, "");
            }
        }

        /// <summary>
        /// Never null: any failure gives an empty list.
        /// </summary>
        public async Task<ListResponseModel<FilteredInventoryDto>> GetSearchedInventory(string filter, int outletId, bool omitZero)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    using (var client = new GenericRestfulCrudHttpClient<ListResponseModel<FilteredInventoryDto>>())
                    {
                        // The body pairs the filter text and outlet id with omitZero under the
                        // name omitZeroInventory.
                        var input = new { filter, outletId, omitZeroInventory = omitZero };
                        var response = await client.PostAsync("/api/services/app/stock/GetSearchedInventory", input, "");
                        // A response is passed on only when it succeeded and has an items list;
                        // otherwise control falls to the empty model below, with no toast.
                        if (response != null && response.success && response.result?.items != null)
                        {
                            return response;
                        }
                    }
                }
                else
                {
                    App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), HUDStatusType.Error);
                }
            }
            catch (Exception ex)
            {
                ex.Track();
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("SomethingWrong"), HUDStatusType.Error);
            }
            // Being offline, an exception or an unsuccessful response all end here with a new,
            // non-null model, so callers need no null check.
            return new ListResponseModel<FilteredInventoryDto>();
        }
    }
}
