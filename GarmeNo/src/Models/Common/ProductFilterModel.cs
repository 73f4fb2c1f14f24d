using System;

namespace GarmeNo.Models.Common
{
    public class ProductFilterModel : PagedSortedAndFilteredInputDto
    {
        /// <summary>
        /// Only products changed after this moment are returned.
        /// </summary>
        public DateTime modifiedDateTime { get; set; }
    }
}
