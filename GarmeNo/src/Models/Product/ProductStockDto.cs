using SQLite;

namespace GarmeNo.Models.Product
{
    /// <summary>
    /// One product line of a stock take: a local SQLite row, the server's JSON and a list row.
    /// </summary>
    public class ProductStockDto
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int StockTakeId { get; set; }
        public string Barcode { get; set; }
        public string ProductName { get; set; }
        public double ActualCounted { get; set; }
        public double recorded { get; set; }
        public bool Iscounted { get; set; }
        /// <summary>
        /// Marks lines changed during the current visit; stored so that Finish can find them.
        /// </summary>
        public bool IsCurrentlyUpdate { get; set; }
        public bool IsVisible { get; set; }
        public bool FoundProductInStockTake { get; set; }
    }
}
