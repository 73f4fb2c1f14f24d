/*
 * Posts a null body to the account detail endpoint with a fresh, disposed client per call and
 * returns the subscription in a ResponseModel.
 */
using System;
using System.Threading.Tasks;
using GarmeNo.Models;
using GarmeNo.Models.Common;
using GarmeNo.Servicies;

namespace GarmeNo.Services
{
    public class SubscriptionServices
    {
        public async Task<ResponseModel<SubscriptionDto>> GetAccountDetail()
        {
            using (var client = new GenericRestfulCrudHttpClient<ResponseModel<SubscriptionDto>>())
            {
                return await client.PostAsync("/api/services/app/edition/GetAccountDetail", null, "");
            }
        }
    }

}
