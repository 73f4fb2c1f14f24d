using GarmeNo.Models.Enum;

namespace GarmeNo.Models.Product
{
    /// <summary>
    /// A new product sent from the app; the names are the JSON keys.
    /// </summary>
    public class ProductRequest
    {
        public int id { get; set; }
        public string productName { get; set; }
        public string barCode { get; set; }
        public string sku { get; set; }
        public int onHandstock { get; set; }
        public EntityFrom ProductFrom { get; set; }
        public int outletId { get; set; }
    }
}
