/*
 * Builds the full path of an SQLite database file in the app's personal folder from a base name.
 */
using System;
using System.IO;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(SQLiteService))]
namespace GarmeNo.Droid.DependencyServices
{
    public class SQLiteService : ISQLite
    {
        public string GetFilePath(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException("Invalid database name", nameof(fileName));
            }

            // Example: "stock" gives "stock.db3" inside the personal folder.
            string dbName = $"{fileName}.db3";
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dbName);
            return path;
        }
    }
}
