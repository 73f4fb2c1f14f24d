/*
 * Builds lookup lists: store counts from Range(1, 10), so 1 through 10, a hard-coded list of
 * business types, and countries read from an XML resource embedded in this assembly. Each call
 * builds a new list, so callers may change theirs freely. The country list is parsed from the
 * resource again on every call and sorted by display text, not by Value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GarmeNo.Models.Outlet;

namespace GarmeNo.Servicies.CommonLookup
{
    /// <summary>
    /// Fixed choices for the sign-up form.
    /// </summary>
    public static class CommonLookupServices
    {
        /// <summary>
        /// A manifest name is the default namespace plus folder and file, joined by dots, so moving
        /// or renaming the XML breaks the lookup.
        /// </summary>
        const string CountriesResource = "GarmeNo.Resources.Countries.xml";

        public static List<int> GetNumberOfstores()
        {
            return Enumerable.Range(1, 10).ToList();
        }

        public static List<string> GetBusinessType()
        {
            return new List<string>
            {
                "Apparel & Fashion",
                "Footwear",
                "Accessories & Jewellery",
                "Sports & Outdoors",
                "Health & Beauty",
                "Home & Gifts",
                "Electronics",
                "Books & Stationery",
                "Toys & Hobbies",
                "Grocery & Convenience",
                "Other"
            };
        }

        /// <summary>
        /// The countries in the embedded Resources/Countries.xml, by name.
        /// </summary>
        public static List<CountriesDto> GetCountryFromXml()
        {
            var assembly = typeof(CommonLookupServices).GetTypeInfo().Assembly;
            // GetManifestResourceStream returns null for an unknown name, and XDocument.Load then
            // throws.
            using (var stream = assembly.GetManifestResourceStream(CountriesResource))
            {
                var document = XDocument.Load(stream);
                // A Country with no Value attribute, or a non-numeric one, makes int.Parse throw;
                // a missing DisplayText becomes null.
                return document.Root.Elements("Country")
                    .Select(x => new CountriesDto
                    {
                        Value = int.Parse((string)x.Attribute("Value"), CultureInfo.InvariantCulture),
                        DisplayText = (string)x.Attribute("DisplayText")
                    })
                    .OrderBy(x => x.DisplayText)
                    .ToList();
            }
        }
    }
}
