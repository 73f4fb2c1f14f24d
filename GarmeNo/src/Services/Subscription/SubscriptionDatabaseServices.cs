/*
 * Keeps a tenant's subscription in the local EF Core DatabaseContext. It replaces the stored row
 * when a new copy arrives and reads the row back together with its Edition. Each instance owns one
 * context from construction until Dispose. Both methods catch exceptions, track them, and return
 * false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using GarmeNo.DataAccess;
using GarmeNo.Helpers;
using GarmeNo.Models;

namespace GarmeNo.Services.Subscription
{
    public class SubscriptionDatabaseServices : IDisposable
    {
        private DatabaseContext dbContext;
        public SubscriptionDatabaseServices()
        {
            dbContext = new DatabaseContext();
        }
        public bool UpdateSubscriptionDetail(SubscriptionDto subscription)
        {
            try
            {
                if (subscription == null)
                {
                    return false;
                }
                if (subscription.Edition != null)
                {
                    // Copies the tenant id onto the edition so the Edition saved along with the
                    // subscription carries the same TenantId.
                    subscription.Edition.TenantId = subscription.TenantId;
                }
                var existItem = dbContext.Subscriptions.Find(subscription.TenantId);
                if (existItem != null)
                {
                    dbContext.Subscriptions.Remove(existItem);
                    // Saving the delete before the add stops tracking of the old row, so the new
                    // object with the same key does not clash with it. If the later save fails,
                    // the old row stays deleted and false is returned.
                    dbContext.SaveChanges();
                }
                dbContext.Subscriptions.Add(subscription);
                dbContext.SaveChanges();
                return true;
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return false;
        }
        public SubscriptionDto GetSubscriptionDetail(int tenantId)
        {
            try
            {
                // Include loads the related Edition in the same query; the result is null when no
                // row has this tenantId.
                return dbContext.Subscriptions
                    .Include(x => x.Edition)
                    .FirstOrDefault(x => x.TenantId == tenantId);
            }
            catch (Exception ex)
            {
                ex.Track();
            }
            return null;
        }
        public void Dispose()
        {
            dbContext.Dispose();
        }
    }
}
