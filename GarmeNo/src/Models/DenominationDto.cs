/*
 * Empty class: DenominationDto declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class DenominationDto
    {
    }
}
