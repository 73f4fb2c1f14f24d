/*
 * Envelope whose result is a list of StockTakeDto, the shape StockService.GetStockTakes reads.
 */
using GarmeNo.Models.Common;

namespace GarmeNo.Models.Stock
{
    public class Root
    {
        public ListResultDto<StockTakeDto> result { get; set; }
    }
}
