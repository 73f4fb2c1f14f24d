namespace GarmeNo.Models.Stock
{
    /// <summary>
    /// The new count of one stock-take line; the names are the JSON keys.
    /// </summary>
    public class UpdateStockDTO
    {
        public int id { get; set; }
        public string actualCounted { get; set; }
        public int recorded { get; set; }
    }
}
