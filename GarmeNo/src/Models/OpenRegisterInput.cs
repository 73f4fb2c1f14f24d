/*
 * Empty class: OpenRegisterInput declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class OpenRegisterInput
    {
    }
}
