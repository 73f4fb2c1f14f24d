/*
 * Adds no members to OutletStockBaseDto; InventoryDto's Stocks list uses this type.
 */
namespace GarmeNo.Models
{
    public class ProductOutletDto : OutletStockBaseDto
    {
    }
}
