namespace GarmeNo.Interfaces
{
    public interface IShare
    {
        /// <summary>
        /// Raised when the share sheet closes.
        /// </summary>
        event DismissSharedDelegate DismissShared;
        /// <summary>
        /// Shares the CSV that IHandleFile.WriteCSV wrote under this name.
        /// </summary>
        void ShowShareSheet(string fileName);
    }
}
