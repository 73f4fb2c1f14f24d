/*
 * Product attribute keyed by Id, holding its values as a list of ProductAttributeValueDto.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductAttributeDto
    {
        [Key]
        public int Id { get; set; }
        public List<ProductAttributeValueDto> ProductAttributeValues { get; set; }
    }
}
