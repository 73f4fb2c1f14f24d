using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class Edition
    {
        /// <summary>
        /// Key and foreign key to the subscription, so each tenant stores one edition. Id is the
        /// server's edition id and is kept as a plain column.
        /// </summary>
        [Key]
        public int TenantId { get; set; }
        public int Id { get; set; }
        public string DisplayName { get; set; }
    }
}
