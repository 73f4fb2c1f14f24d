using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using SQLite;
using GarmeNo.DataAccess;
using GarmeNo.Models.Product;

namespace GarmeNo.Servicies.Product
{
    /// <summary>
    /// SQLite access for stock-take lines (ProductStockDto rows) on the shared connection from
    /// DatabaseSqlite.
    /// </summary>
    public class ProStockDatabaseService
    {
        SQLiteAsyncConnection database;

        public ProStockDatabaseService()
        {
            database = DatabaseSqlite.Instance.GetDatabase();
        }

        public Task<List<ProductStockDto>> GetItemsAsync()
        {
            return database.Table<ProductStockDto>().ToListAsync();
        }

        /// <summary>
        /// isCounted is 1 for counted lines and 0 for the others, as bools are stored.
        /// </summary>
        public Task<List<ProductStockDto>> GetItemsWithIsCounted(int isCounted, int stockTakeId)
        {
            return database.QueryAsync<ProductStockDto>("SELECT * FROM [ProductStockDto] WHERE [Iscounted] = ? AND [StockTakeId] = ?", isCounted, stockTakeId);
        }

        public Task<ProductStockDto> GetItemWithBarcode(string barcode, int stockTakeId)
        {
            return database.Table<ProductStockDto>().Where(x => x.Barcode == barcode && x.StockTakeId == stockTakeId).FirstOrDefaultAsync();
        }

        public Task<int> SaveItemAsync(ProductStockDto item)
        {
            // An Id of 0 marks a line not yet stored, so it is inserted. Any other Id updates the
            // existing row, or inserts it when it is not stored yet (a line found on the server).
            if (item.Id != 0)
            {
                return database.InsertOrReplaceAsync(item);
            }
            else
            {
                return database.InsertAsync(item);
            }
        }

        public Task<int> InsertItemAsync(ProductStockDto item)
        {
            return database.InsertAsync(item);
        }

        /// <summary>
        /// An exception thrown while starting the insert comes back in the returned Task, so the
        /// caller's await throws it.
        /// </summary>
        public Task<int> SaveItemListAsync(ObservableCollection<ProductStockDto> products)
        {
            try
            {
                return database.InsertAllAsync(products);
            }
            catch (Exception ex)
            {
                return Task.FromException<int>(ex);
            }
        }

        /// <summary>
        /// Removes every stored line of one stock take.
        /// </summary>
        public Task<int> ClearAsync(int stockTakeId)
        {
            return database.ExecuteAsync("DELETE FROM [ProductStockDto] WHERE [StockTakeId] = ?", stockTakeId);
        }
    }
}
