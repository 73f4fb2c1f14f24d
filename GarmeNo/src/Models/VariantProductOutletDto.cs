/*
 * Adds no members to OutletStockBaseDto; ProductVarientDto uses it for VariantOutlet.
 */
namespace GarmeNo.Models
{
    public class VariantProductOutletDto : OutletStockBaseDto
    {
    }
}
