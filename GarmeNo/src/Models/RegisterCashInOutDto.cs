/*
 * Empty class: RegisterCashInOutDto declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class RegisterCashInOutDto
    {
    }
}
