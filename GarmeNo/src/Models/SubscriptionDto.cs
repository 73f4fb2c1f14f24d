using System;
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class SubscriptionDto
    {
        [Key]
        public int TenantId { get; set; }
        public Edition Edition { get; set; }
        /// <summary>
        /// UTC; null when the server sends no end date.
        /// </summary>
        public DateTime? SubscriptionEndDateUtc { get; set; }
    }
}
