namespace GarmeNo.Servicies.CommonLookup
{
    /// <summary>
    /// Local store of the lookup lists; they are read from the app's resources and nothing is
    /// stored yet.
    /// </summary>
    public class CommonLookupDatabaseServices
    {
    }
}
