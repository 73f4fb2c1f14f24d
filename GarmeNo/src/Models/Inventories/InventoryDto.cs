/*
 * Holds a stock list as an observable collection of ProductOutletDto entries.
 */
using System.Collections.ObjectModel;

namespace GarmeNo.Models.Inventories
{
    public class InventoryDto
    {
        public ObservableCollection<ProductOutletDto> Stocks { get; set; }
    }
}
