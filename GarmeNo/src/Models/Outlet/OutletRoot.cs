/*
 * Envelope whose result property carries the outlet data StockService.GetOutlets returns.
 */
namespace GarmeNo.Models.Outlet
{
    public class OutletRoot
    {
        public OutletResult result { get; set; }
    }
}
