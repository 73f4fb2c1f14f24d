/*
 * Wraps a list of outlet entries; items stays null until it is assigned.
 */
using System.Collections.Generic;

namespace GarmeNo.Models.Outlet
{
    public class OutletResult
    {
        public List<OutletDto> items { get; set; }
    }
}
