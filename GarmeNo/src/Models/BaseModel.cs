using System.ComponentModel;

namespace GarmeNo.Models
{
    /// <summary>
    /// Change notification for models bound to the screen. It holds no data of its own, so the
    /// SQLite tables built from subclasses get no extra columns.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void SetPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
