/*
 * Empty class: RegisterclosureDto declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class RegisterclosureDto
    {
    }
}
