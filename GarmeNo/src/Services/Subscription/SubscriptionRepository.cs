/*
 * Gets the current subscription from the server when the device is online, stores it locally
 * through SubscriptionDatabaseServices, and returns it. Failure paths return null, with a toast
 * when offline or when the server sends an error message.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;
using GarmeNo.Helpers;
using GarmeNo.Models;
using GarmeNo.Models.Common;

namespace GarmeNo.Services.Subscription
{
    public class SubscriptionRepository
    {
        SubscriptionDatabaseServices database;
        SubscriptionServices service;

        public SubscriptionRepository()
        {
            service = new SubscriptionServices();
            database = new SubscriptionDatabaseServices();
        }
        public async Task<SubscriptionDto> GetSubscriptionDetail()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                var response = await service.GetAccountDetail();
                if (response.success && response.result != null)
                {
                    // The bool from the local save is not checked, so the server copy is returned
                    // even if it could not be stored.
                    database.UpdateSubscriptionDetail(response.result);
                    return response.result;
                }
                else if (response != null && response.error != null && response.error.message != null)
                {
                    App.Instance.Hud.DisplayToast(response.error.message, Interfaces.HUDStatusType.Error);
                }
                return null;
            }
            else
            {
                App.Instance.Hud.DisplayToast(LanguageExtension.Localize("NoInternetMessage"), Interfaces.HUDStatusType.Error);
            }
            return null;
        }
    }
}
