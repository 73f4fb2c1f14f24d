/*
 * Adds an integer key and an active flag, which defaults to true, to BaseModel.
 */
using System.ComponentModel.DataAnnotations;

namespace GarmeNo.Models.Common
{
    public class FullAuditedPassiveEntityDto : BaseModel
    {
        [Key]
        public int Id { get; set; }
        public bool IsActive { get; set; } = true;
    }
}
