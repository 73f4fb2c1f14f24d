/*
 * Query parameters for purchase order lists: an outlet, POOrderStatus values, a backorder flag,
 * filter and sorting text, and two counts; StatusList stays null unless assigned.
 */
using GarmeNo.Models.Enum;
using System.Collections.Generic;

namespace GarmeNo.Models.PO
{
    public class PORequest
    {
        public int outletId { get; set; }
        public List<POOrderStatus> StatusList { get; set; }
        public bool toViewBackordersOnly { get; set; }
        public string filter { get; set; }
        public string sorting { get; set; }
        public int maxResultCount { get; set; }
        public int skipCount { get; set; }
    }
}
