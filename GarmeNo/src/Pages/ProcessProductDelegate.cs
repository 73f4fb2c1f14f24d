/*
 * Delegate type that receives one ProductStockDto and returns nothing.
 */
using GarmeNo.Models.Product;

namespace GarmeNo.Pages
{
    public delegate void ProcessProductDelegate(ProductStockDto product);
}
