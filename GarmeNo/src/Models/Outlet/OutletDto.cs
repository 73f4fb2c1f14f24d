/*
 * A selectable outlet entry stored with sqlite-net, using Value as its table's primary key.
 */
using SQLite;
using GarmeNo.Models.Common;

namespace GarmeNo.Models.Outlet
{
    public class OutletDto : BaseModel
    {
        [PrimaryKey]
        public int Value { get; set; }
        public string DisplayText { get; set; }

        public bool IsSelected { get; set; }
    }
}
