/*
 * Address data keyed by ProductSupplierId, which the ForeignKey attribute ties by name to
 * ProductSupplierDto.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarmeNo.Models.Common
{
    public class SupplierAddressDto : AddressDto
    {
        [Key]
        [ForeignKey("ProductSupplierDto")]
        public int ProductSupplierId { get; set; }
    }
}
