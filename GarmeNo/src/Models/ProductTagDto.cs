/*
 * Holds its own key Id and a separate ProductId value.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class ProductTagDto
    {
        [Key]
        public int Id { get; set; }
        public int ProductId { get; set; }
    }
}
