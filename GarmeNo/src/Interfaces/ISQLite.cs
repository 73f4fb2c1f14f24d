namespace GarmeNo.Interfaces
{
    public interface ISQLite
    {
        /// <summary>
        /// The full path of the database file with this name.
        /// </summary>
        string GetFilePath(string fileName);
    }
}
