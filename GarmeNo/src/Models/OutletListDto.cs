/*
 * Empty class: OutletListDto declares no members of its own.
 */
namespace GarmeNo.Models
{
    public class OutletListDto
    {
    }
}
