/*
 * Empty class: RegisterDto declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class RegisterDto
    {
    }
}
