/*
 * Holds its own key Id and a separate ProductId value.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductExtraDto
    {
        [Key]
        public int Id { get; set; }
        public int ProductId { get; set; }
    }
}
