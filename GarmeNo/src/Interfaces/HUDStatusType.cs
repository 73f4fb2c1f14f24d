/*
 * Four toast statuses; Blank is first, so it is the enum's default value.
 */
namespace GarmeNo.Interfaces
{
    public enum HUDStatusType
    {
        Blank,
        Success,
        Error,
        Info
    }
}
