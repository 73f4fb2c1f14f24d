/*
 * Posted as the body of StockService's stock-take list and detail calls, carrying filter text,
 * sort order, paging counts and an outlet.
 */
namespace GarmeNo.Models.Common
{
    public class PagedSortedAndFilteredInputDto
    {
        public string filter { get; set; }
        public string sorting { get; set; }
        public int skipCount { get; set; }
        public int maxResultCount { get; set; }
        /// <summary>
        /// 0 means every outlet.
        /// </summary>
        public int outletId { get; set; }
    }
}
