using System;
using System.Threading.Tasks;
using GarmeNo.Models;
using Newtonsoft.Json;

namespace GarmeNo.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// A deep copy through JSON, made as the object's runtime type, so a subclass keeps its
        /// own members. Members marked JsonIgnore are not copied.
        /// </summary>
        public static T Copy<T>(this T source)
        {
            if (source == null)
                return default(T);
            return (T)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(source), source.GetType());
        }

        /// <summary>
        /// Logs an exception.
        /// </summary>
        public static void Track(this Exception ex)
        {
            Console.Error.WriteLine(ex);
        }

        /// <summary>
        /// True when there is no subscription or its end date has passed. The flag has no effect:
        /// nothing lets an expired subscription pass.
        /// </summary>
        public static Task<bool> IsExpired(this SubscriptionDto subscription, bool _)
        {
            if (subscription == null)
                return Task.FromResult(true);
            var end = subscription.SubscriptionEndDateUtc;
            // A date read with an offset arrives as local time; compare it in UTC.
            if (end != null && end.Value.Kind == DateTimeKind.Local)
                end = end.Value.ToUniversalTime();
            return Task.FromResult(end != null && end.Value < DateTime.UtcNow);
        }
    }
}
