/*
 * Typed wrapper over the cross-platform settings store. Each property reads under a key equal to
 * its own name and returns a fixed default when nothing is stored; each set writes straight back.
 * Nothing is cached, so every get reads the store and every set persists at once. The permission
 * list goes through JSON text so it fits in one string value.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace GarmeNo.Helpers
{
    /// <summary>
    /// The app's persisted settings, one property per key.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Resolved on every access rather than held in a field, so each read or write uses
        /// whatever CrossSettings.Current is at that moment.
        /// </summary>
        static ISettings AppSettings => CrossSettings.Current;

        /// <summary>
        /// Stored with its scheme, as "bearer xyz"; "" when signed out.
        /// </summary>
        public static string AccessToken
        {
            // The key is nameof(AccessToken), so renaming the property moves it to a new key and
            // values stored earlier are no longer found.
            get => AppSettings.GetValueOrDefault(nameof(AccessToken), "");
            set => AppSettings.AddOrUpdateValue(nameof(AccessToken), value);
        }

        public static string ServerUrl
        {
            // Falls back to a built-in default URL until a value is assigned.
            get => AppSettings.GetValueOrDefault(nameof(ServerUrl), "https://ipadv31.storefront.example");
            set => AppSettings.AddOrUpdateValue(nameof(ServerUrl), value);
        }

        /// <summary>
        /// 0 production, 1 test, 2 staging, 3 local.
        /// </summary>
        public static int AppEnvironment
        {
            // Unset reads as 0, the first value in the list above.
            get => AppSettings.GetValueOrDefault(nameof(AppEnvironment), 0);
            set => AppSettings.AddOrUpdateValue(nameof(AppEnvironment), value);
        }

        public static string TenantName
        {
            get => AppSettings.GetValueOrDefault(nameof(TenantName), "");
            set => AppSettings.AddOrUpdateValue(nameof(TenantName), value);
        }

        public static int TenantId
        {
            get => AppSettings.GetValueOrDefault(nameof(TenantId), 0);
            set => AppSettings.AddOrUpdateValue(nameof(TenantId), value);
        }

        public static int CurrentUserId
        {
            get => AppSettings.GetValueOrDefault(nameof(CurrentUserId), 0);
            set => AppSettings.AddOrUpdateValue(nameof(CurrentUserId), value);
        }

        public static string CurrentUserEmail
        {
            get => AppSettings.GetValueOrDefault(nameof(CurrentUserEmail), "");
            set => AppSettings.AddOrUpdateValue(nameof(CurrentUserEmail), value);
        }

        public static string CurrentUserProfileId
        {
            get => AppSettings.GetValueOrDefault(nameof(CurrentUserProfileId), "");
            set => AppSettings.AddOrUpdateValue(nameof(CurrentUserProfileId), value);
        }

        public static string FullName
        {
            get => AppSettings.GetValueOrDefault(nameof(FullName), "");
            set => AppSettings.AddOrUpdateValue(nameof(FullName), value);
        }

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault(nameof(UserName), "");
            set => AppSettings.AddOrUpdateValue(nameof(UserName), value);
        }

        /// <summary>
        /// Kept as JSON. Reads give a new collection each time, empty when nothing is stored;
        /// assigning null clears it.
        /// </summary>
        public static ObservableCollection<string> GrantedPermissionNames
        {
            get
            {
                // Stored as one JSON string; "" is what the setter writes for null.
                var json = AppSettings.GetValueOrDefault(nameof(GrantedPermissionNames), "");
                // A stored JSON literal null deserializes to null, which the ?? turns into an
                // empty collection, so callers never get null.
                return string.IsNullOrEmpty(json)
                    ? new ObservableCollection<string>()
                    : JsonConvert.DeserializeObject<ObservableCollection<string>>(json) ?? new ObservableCollection<string>();
            }
            // Edits to a collection taken from the getter are not saved; assign the whole
            // collection back to persist them.
            set => AppSettings.AddOrUpdateValue(nameof(GrantedPermissionNames), value == null ? "" : JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// 0 means every outlet.
        /// </summary>
        public static int SelectedOutletId
        {
            // Unset reads as 1, not 0, so a fresh install starts on outlet 1 rather than on every
            // outlet.
            get => AppSettings.GetValueOrDefault(nameof(SelectedOutletId), 1);
            set => AppSettings.AddOrUpdateValue(nameof(SelectedOutletId), value);
        }

        /// <summary>
        /// The outlet the cached stock takes belong to; 0 makes the first visit load from the
        /// server.
        /// </summary>
        public static int PreviousSelectedOutletId
        {
            get => AppSettings.GetValueOrDefault(nameof(PreviousSelectedOutletId), 0);
            set => AppSettings.AddOrUpdateValue(nameof(PreviousSelectedOutletId), value);
        }

        public static string SelectedOutletName
        {
            get => AppSettings.GetValueOrDefault(nameof(SelectedOutletName), "");
            set => AppSettings.AddOrUpdateValue(nameof(SelectedOutletName), value);
        }

        public static int CurrentRegisterId
        {
            // Unset reads as -1, unlike the 0 default of the other ids.
            get => AppSettings.GetValueOrDefault(nameof(CurrentRegisterId), -1);
            set => AppSettings.AddOrUpdateValue(nameof(CurrentRegisterId), value);
        }

        /// <summary>
        /// The culture chosen for the store, as "en-AU"; "" follows the device.
        /// </summary>
        public static string StoreCulture
        {
            get => AppSettings.GetValueOrDefault(nameof(StoreCulture), "");
            set => AppSettings.AddOrUpdateValue(nameof(StoreCulture), value);
        }
    }
}
