/*
 * Generic list result with a count; items starts as an empty list, while stockTakeDtl stays null
 * until it is assigned.
 */
using System.Collections.Generic;

namespace GarmeNo.Models.Common
{
    public class ListResultDto<T>
    {
        public ListResultDto()
        {
            items = new List<T>();
        }
        public int totalCount { get; set; }
        public List<T> items { get; set; }
        public List<T> stockTakeDtl { get; set; }
    }
}
