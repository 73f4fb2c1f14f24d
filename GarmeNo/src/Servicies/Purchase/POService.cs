using System.Threading.Tasks;
using GarmeNo.Models.Common;
using GarmeNo.Models.PO;
using GarmeNo.Models.Product;

namespace GarmeNo.Servicies.Purchase
{
    /// <summary>
    /// Purchase order and new product calls to the back office. Callers handle failures: a
    /// null reply means no answer.
    /// </summary>
    public class POService
    {
        public async Task<ResponseModel<object>> CreatePOProduct(ProductRequest request)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<object>>())
            {
                return await client.PostAsync("/api/services/app/purchaseOrder/CreatePOProduct", request, "");
            }
        }

        public async Task<ResponseModel<POResult>> GetPurchaseOrders(PORequest request)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<POResult>>())
            {
                return await client.PostAsync("/api/services/app/purchaseOrder/GetPurchaseOrders", request, "");
            }
        }

        public async Task<ResponseModel<PODetailResult>> GetPurchaseOrderDetail(int id)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<PODetailResult>>())
            {
                return await client.PostAsync("/api/services/app/purchaseOrder/GetDetail", new RquestModelForGetById { Id = id }, "");
            }
        }

        /// <summary>
        /// Sends the line as it stands: receivedQty is the new total, remainingQty the change.
        /// </summary>
        public async Task<ResponseModel<object>> ReceivePurchaseOrderLineItem(PurchaseOrderLineItem line)
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<object>>())
            {
                return await client.PostAsync("/api/services/app/purchaseOrder/ReceiveLineItem", line, "");
            }
        }
    }
}
