/*
 * Opens one shared SQLite database through a lazily created instance and creates the five DTO
 * tables before any caller uses the connection. The file name depends on whether an access token
 * is set at construction, so signed-in and anonymous data stay in separate files.
 */
using System;
using System.IO;
using GarmeNo.Helpers;
using GarmeNo.Models.Outlet;
using GarmeNo.Models.Product;
using GarmeNo.Models.Stock;
using SQLite;

namespace GarmeNo.DataAccess
{
    public class DatabaseSqlite
    {
        readonly SQLiteAsyncConnection database;

        private static DatabaseSqlite _instance;
        /// <summary>
        /// The path is fixed when the instance is built, so a later token change keeps using the
        /// old file until a new instance is assigned here.
        /// </summary>
        public static DatabaseSqlite Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DatabaseSqlite();
                }

                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        string dbPath = string.Empty;

        public DatabaseSqlite()
        {
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StoreSQLite.db3");
            }
            else
            {
                dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StoreSQLiteNoAuth.db3");
            }

            // The second argument makes sqlite-net store DateTime values as ticks.
            database = new SQLiteAsyncConnection(dbPath, true);

            CreateAllTables();

        }

        /// <summary>
        /// Each call blocks until its table exists; existing tables keep their rows.
        /// </summary>
        public void CreateAllTables()
        {
            database.CreateTableAsync<CountriesDto>().Wait();
            database.CreateTableAsync<StockTakeDto>().Wait();
            database.CreateTableAsync<ProductStockDto>().Wait();
            database.CreateTableAsync<OutletDto>().Wait();
            database.CreateTableAsync<ProductNewDto>().Wait();
        }

        public SQLiteAsyncConnection GetDatabase()
        {
            return database;
        }

        /// <summary>
        /// Dropping then recreating leaves all five tables empty but usable; an exception partway
        /// skips the rest, possibly leaving some tables dropped.
        /// </summary>
        public void DeleteAllRecords()
        {
            try
            {
                database.DropTableAsync<CountriesDto>().Wait();
                database.DropTableAsync<StockTakeDto>().Wait();
                database.DropTableAsync<ProductStockDto>().Wait();
                database.DropTableAsync<OutletDto>().Wait();
                database.DropTableAsync<ProductNewDto>().Wait();
                CreateAllTables();
            }
            catch (Exception ex)
            {
                ex.Track();
            }
        }
    }
}
