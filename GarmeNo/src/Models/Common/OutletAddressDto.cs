/*
 * Address data keyed by OutletId, which the ForeignKey attribute ties by name to OutletListDto.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarmeNo.Models.Common
{
    public class OutletAddressDto : AddressDto
    {
        [Key]
        [ForeignKey("OutletListDto")]
        public int OutletId { get; set; }
    }
}
