/*
 * Stock take stored in SQLite under its Id, recording its outlet by id and name, its reference
 * name, who created it and when, and its status as both a number and text.
 */
using System;
using SQLite;

namespace GarmeNo.Models.Stock
{
    public class StockTakeDto
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int OutletId { get; set; }
        public string OutletName { get; set; }
        public string RefName { get; set; }
        public string StatusName { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// 0 active, 1 completed.
        /// </summary>
        public int Status { get; set; }
    }
}
