/*
 * Fetches product and stock data from the server through GenericRestfulCrudHttpClient, using two
 * ways of holding clients. The two list queries reuse clients built once in the constructor. The
 * two stock queries each create a fresh client and dispose it per call.
 */
using System;
using System.Threading.Tasks;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Models.Inventories;
using GarmeNo.Models.Product;
using GarmeNo.Servicies;

namespace GarmeNo.Services
{
    public class ProductServices
    {
        /// <summary>
        /// Created once per ProductServices instance and reused on every GetAllProducts or
        /// GetAllProductsNew call; this class never disposes them.
        /// </summary>
        GenericRestfulCrudHttpClient<ListResponseModel<ProductDto>> sclient;
        GenericRestfulCrudHttpClient<ListResponseModel<ProductNewDto>> newclient;

        public ProductServices()
        {
            sclient = new GenericRestfulCrudHttpClient<ListResponseModel<ProductDto>>();
            newclient = new GenericRestfulCrudHttpClient<ListResponseModel<ProductNewDto>>();
        }

        public async Task<ListResponseModel<ProductNewDto>> GetAllProductsNew(PagedSortedAndFilteredInputDto filterRequest)
        {
            return await newclient.PostAsync("/api/services/app/stock/GetInventory", filterRequest, "");
        }
        public async Task<ListResponseModel<ProductDto>> GetAllProducts(ProductFilterModel filterRequest)
        {
            return await sclient.PostAsync("/api/services/app/productSearch/GetOutletProducts", filterRequest, "");
        }
        public async Task<ListResponseModel<ProductOutletDto>> GetOutletProductStock(PagedSortedAndFilteredInputDto filterRequest)
        {
            using (GenericRestfulCrudHttpClient<ListResponseModel<ProductOutletDto>> client = new GenericRestfulCrudHttpClient<ListResponseModel<ProductOutletDto>>())
            {
                return await client.PostAsync("/api/services/app/product/GetOutletProductStock", filterRequest, "");
            }
        }
        public async Task<ResponseModel<InventoryDto>> GetProductStocks(int ProductId)
        {
            using (GenericRestfulCrudHttpClient<ResponseModel<InventoryDto>> client = new GenericRestfulCrudHttpClient<ResponseModel<InventoryDto>>())
            {
                // The only GET in this class: the productId goes in the query string, and as an
                // int it needs no escaping.
                return await client.GetAsync("/api/services/app/stock/GetProductStocks?productId=" + ProductId.ToString());
            }
        }
    }
}
