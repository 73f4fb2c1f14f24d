using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GarmeNo.Models
{
    public class UserListDto
    {
        [Key]
        public int Id { get; set; }
        public string EmailAddress { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public Guid? ProfilePictureId { get; set; }
        /// <summary>
        /// Read from the server only; the local store keeps the signed-in user's permissions in
        /// Settings instead.
        /// </summary>
        [NotMapped]
        public List<string> GrantedPermissionNames { get; set; }
    }
}
