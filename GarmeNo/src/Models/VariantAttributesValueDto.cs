/*
 * One variant attribute value, holding only an Id marked as its key.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class VariantAttributesValueDto
    {
        [Key]
        public int Id { get; set; }
    }
}
