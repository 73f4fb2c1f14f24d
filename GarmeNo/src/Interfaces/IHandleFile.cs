using System.Collections.ObjectModel;

namespace GarmeNo.Interfaces
{
    public interface IHandleFile
    {
        /// <summary>
        /// Writes the lines as CSV and returns the file name without folder or extension.
        /// </summary>
        string WriteCSV(ObservableCollection<GarmeNo.Models.Product.ProductStockDto> productList);
    }
}
