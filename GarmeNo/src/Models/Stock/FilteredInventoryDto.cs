using System.ComponentModel;

namespace GarmeNo.Models.Stock
{
    /// <summary>
    /// Screen-bindable filter choice. Only IsVisible raises change notices, so other properties set
    /// after binding are not pushed to the screen.
    /// </summary>
    public class FilteredInventoryDto : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Pre fill Entries with this value.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// The Id or value of the object
        /// Outlet Id or Product Id
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Entity to be searched from Plugin props.
        /// </summary>
        public string Entity { get; set; }

        /// <summary>
        /// Pre filter List in Entries with this value.
        /// </summary>
        public string ParentId { get; set; }
        public int OutletId { get; set; }

        private bool isVisible;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            set
            {
                // The notice is sent on every assignment, even when the value is unchanged.
                isVisible = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisible"));
                }
            }
        }
    }
}
