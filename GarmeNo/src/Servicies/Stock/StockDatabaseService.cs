using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using SQLite;
using GarmeNo.DataAccess;
using GarmeNo.Models.Stock;

namespace GarmeNo.Servicies.Stock
{
    /// <summary>
    /// SQLite access for the cached StockTakeDto rows on the shared connection from DatabaseSqlite.
    /// </summary>
    public class StockDatabaseService
    {
        SQLiteAsyncConnection database;

        public StockDatabaseService()
        {
            database = DatabaseSqlite.Instance.GetDatabase();
        }

        public Task<List<StockTakeDto>> GetItemsAsync()
        {
            return database.Table<StockTakeDto>().ToListAsync();
        }

        /// <summary>
        /// The stock takes of one outlet, or of every outlet for 0, by outlet and then name.
        /// </summary>
        public Task<List<StockTakeDto>> GetItemsWithNameOrderAsync(int outletId)
        {
            if (outletId == 0)
            {
                return database.QueryAsync<StockTakeDto>("SELECT * FROM [StockTakeDto] ORDER BY [OutletName], [RefName]");
            }
            return database.QueryAsync<StockTakeDto>("SELECT * FROM [StockTakeDto] WHERE [OutletId] = ? ORDER BY [OutletName], [RefName]", outletId);
        }

        public Task<StockTakeDto> GetItemAsync(int id)
        {
            return database.Table<StockTakeDto>().Where(i => i.Id == id).FirstOrDefaultAsync();
        }

        public Task<int> InsertItemAsync(StockTakeDto item)
        {
            return database.InsertAsync(item);
        }

        /// <summary>
        /// An exception thrown while starting the insert comes back in the returned Task, so the
        /// caller's await throws it.
        /// </summary>
        public Task<int> SaveItemListAsync(ObservableCollection<StockTakeDto> stockTakes)
        {
            try
            {
                return database.InsertAllAsync(stockTakes);
            }
            catch (Exception ex)
            {
                return Task.FromException<int>(ex);
            }
        }

        public Task<int> DeleteItemAsync(StockTakeDto item)
        {
            return database.DeleteAsync(item);
        }

        public Task<int> ClearAsync()
        {
            return database.ExecuteAsync("DELETE FROM StockTakeDto");
        }
    }
}
