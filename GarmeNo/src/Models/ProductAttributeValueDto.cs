/*
 * One attribute value, with Id marked as its data-annotations key.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductAttributeValueDto
    {
        [Key]
        public int Id { get; set; }
    }
}
