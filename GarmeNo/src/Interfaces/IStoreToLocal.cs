namespace GarmeNo.Interfaces
{
    /// <summary>
    /// Boolean flags kept by the platform between runs.
    /// </summary>
    public interface IStoreToLocal
    {
        void SaveStored(bool value, string key);
        /// <summary>
        /// False for a key never saved.
        /// </summary>
        bool IsStored(string key);
    }
}
