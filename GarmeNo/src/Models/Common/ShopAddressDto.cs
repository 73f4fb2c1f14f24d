/*
 * Address data keyed by TenantId, so there is one address record per tenant id.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models.Common
{
    public class ShopAddressDto : AddressDto
    {
        [Key]
        public int TenantId { get; set; }
    }
}
