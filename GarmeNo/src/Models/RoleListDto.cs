/*
 * Role entry holding only an Id, marked as its data-annotations key.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models
{
    public class RoleListDto
    {
        [Key]
        public int Id { get; set; }
    }
}
