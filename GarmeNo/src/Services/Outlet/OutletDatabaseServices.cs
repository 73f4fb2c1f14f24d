/*
 * Reads and writes OutletDto rows in the local SQLite database through one async connection, taken
 * from DatabaseSqlite.Instance when the service is built. The queries filter by stock-take id and
 * by the counted flag. Save decides between insert and update from the item's Value field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using SQLite;
using GarmeNo.DataAccess;
using GarmeNo.Models.Outlet;
using GarmeNo.Models;

namespace GarmeNo.Services.Outlet
{
    public class OutletDatabaseServices
    {
        SQLiteAsyncConnection database;

        public OutletDatabaseServices()
        {
            database = DatabaseSqlite.Instance.GetDatabase();
        }

        public Task<List<OutletDto>> GetItemsAsync()
        {
            return database.Table<OutletDto>().ToListAsync();
        }

        public Task<List<OutletDto>> GetItemsWithStockId(int stockId)
        {
            // The stock-take id is bound through the ? placeholder and is not spliced into the SQL
            // text.
            return database.QueryAsync<OutletDto>("SELECT * FROM [OutletDto] WHERE [StockTakeId] = ?", stockId);
        }

        public Task<List<OutletDto>> GetItemsWithIsCounted(int isCounted, int stockId)
        {
            // isCounted is compared as an integer against the Iscounted column, and the stock-take
            // id must also match.
            return database.QueryAsync<OutletDto>("SELECT * FROM [OutletDto] WHERE [Iscounted] = ? AND [StockTakeId] = ?", isCounted, stockId);
        }

        public Task<OutletDto> GetItemAsync(int id)
        {
            // Resolves to null when no row has this Value.
            return database.Table<OutletDto>().Where(i => i.Value == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// A Value of 0 means the item has not been saved and goes to InsertAsync. Any other Value,
        /// for example 12, goes to UpdateAsync.
        /// </summary>
        public Task<int> SaveItemAsync(OutletDto item)
        {
            if (item.Value != 0)
            {
                return database.UpdateAsync(item);
            }
            else
            {
                return database.InsertAsync(item);
            }
        }

        /// <summary>
        /// An exception thrown while starting the insert comes back in the returned Task, so the
        /// caller's await throws it.
        /// </summary>
        public Task<int> SaveItemListAsync(ObservableCollection<OutletDto> outlets)
        {
            try
            {
                return database.InsertAllAsync(outlets);
            }
            catch (Exception ex)
            {
                return Task.FromException<int>(ex);
            }
        }

        public Task<int> DeleteItemAsync(OutletDto item)
        {
            return database.DeleteAsync(item);
        }

        public Task<int> ClearAsync()
        {
            // Deletes every OutletDto row, whatever its stock take. The Task yields the number of
            // rows removed.
            return database.ExecuteAsync("DELETE FROM OutletDto");
        }
    }
}
