namespace GarmeNo.Models.Enum
{
    /// <summary>
    /// Where a record was created, as the server numbers it.
    /// </summary>
    public enum EntityFrom
    {
        ScannerApp = 1
    }
}
