/*
 * Holds its own key Id and a separate CategoryId value.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductCategoryDto
    {
        [Key]
        public int Id { get; set; }
        public int CategoryId { get; set; }
    }
}
