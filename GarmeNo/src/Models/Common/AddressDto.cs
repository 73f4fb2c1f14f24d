namespace GarmeNo.Models.Common
{
    /// <summary>
    /// Common base of the address types; each subclass declares its own key.
    /// </summary>
    public class AddressDto
    {
    }
}
