namespace GarmeNo.Models.Enum
{
    /// <summary>
    /// The server's purchase order states; the names are shown as they are.
    /// </summary>
    public enum POOrderStatus
    {
        Draft = 0,
        Ordered = 1,
        Partial = 2,
        Received = 3
    }
}
