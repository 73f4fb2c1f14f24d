/*
 * Empty class: RoleRequestModel declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class RoleRequestModel
    {
    }
}
