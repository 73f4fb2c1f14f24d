using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GarmeNo.Helpers
{
    public static class LanguageExtension
    {
        const string ResourceId = "GarmeNo.Resx.AppResources";

        static readonly Lazy<ResourceManager> resourceManager = new Lazy<ResourceManager>(
            () => new ResourceManager(ResourceId, typeof(LanguageExtension).GetTypeInfo().Assembly));

        /// <summary>
        /// The text for this key in the store's culture, or in the device's when the store has
        /// none. A key with no text comes back as it is.
        /// </summary>
        public static string Localize(this string key)
        {
            if (string.IsNullOrEmpty(key))
                return "";
            return resourceManager.Value.GetString(key, Culture) ?? key;
        }

        static CultureInfo Culture
        {
            get
            {
                var storeCulture = Settings.StoreCulture;
                if (!string.IsNullOrEmpty(storeCulture))
                {
                    return new CultureInfo(storeCulture);
                }
                return CultureInfo.CurrentUICulture;
            }
        }
    }
}
