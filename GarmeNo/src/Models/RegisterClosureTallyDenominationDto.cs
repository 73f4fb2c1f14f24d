/*
 * Empty class: RegisterClosureTallyDenominationDto declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class RegisterClosureTallyDenominationDto
    {
    }
}
