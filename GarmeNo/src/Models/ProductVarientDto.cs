/*
 * Variant keyed by Id, carrying its attribute values as a list and its outlet stock as a single
 * VariantProductOutletDto.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductVarientDto
    {
        [Key]
        public int Id { get; set; }
        public List<VariantAttributesValueDto> VariantAttributesValues { get; set; }
        public VariantProductOutletDto VariantOutlet { get; set; }
    }
}
