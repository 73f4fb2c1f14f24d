using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    /// <summary>
    /// Shared members of a product's and a variant's stock at one outlet. The base is not an
    /// entity, so each subclass gets a table of its own.
    /// </summary>
    public abstract class OutletStockBaseDto
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Not a foreign key: stock rows may arrive for products that are not stored locally.
        /// </summary>
        public int ProductId { get; set; }
        public int OutletId { get; set; }
        public decimal AvgCostPrice { get; set; }
        public decimal Awaitingstock { get; set; }
        public decimal Committedstock { get; set; }
        public decimal CostPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal MinimumSellingPrice { get; set; }
        public decimal OnHandstock { get; set; }
        public decimal PriceExcludingTax { get; set; }
        public decimal SellingPrice { get; set; }
        public decimal stock { get; set; }
        public decimal ReorderLevel { get; set; }
        public decimal ReorderValue { get; set; }
        public int? TaxID { get; set; }
        public bool IsVisible { get; set; }
    }
}
