/*
 * Writes a product stock list as a CSV file in the app's personal folder. It returns the
 * timestamp-based name without the .csv extension, which is the form Share.ShowShareSheet takes to
 * find the same file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;
using GarmeNo.Models.Product;

[assembly: Xamarin.Forms.Dependency(typeof(HandleFile))]
namespace GarmeNo.Droid.DependencyServices
{
    public class HandleFile : IHandleFile
    {
        public HandleFile()
        {
        }


        public string WriteCSV(ObservableCollection<ProductStockDto> productList)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // The name changes only once a minute, so two exports within the same minute write to
            // one file and the later one replaces the earlier.
            var filename = DateTime.Now.ToString("dd-MMM-yyy-h-mm-t");
            var filePath = Path.Combine(path, string.Format("{0}.csv", filename));
            string csv = "sku, quantity, name\n";
            
            foreach (ProductStockDto productStock in productList)
            {
                // The name is quoted (quotes doubled), so a comma or newline in it stays in its column.
                csv += string.Format("{0},{1},\"{2}\"\n", productStock.Barcode, productStock.ActualCounted, productStock.ProductName?.Replace("\"", "\"\""));
            }

            File.WriteAllText(filePath, csv);
            return filename;
        }
    }
}
