/*
 * Wraps an SQLite connection that holds PushDelModel rows. It can query all rows, the first ten,
 * or one row by Push_Idx, and it can insert or update and delete rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonHybridApp.Model;
using SQLite;

namespace CommonHybridApp.Data
{
    public class PushDelDb
    {
       private readonly SQLiteAsyncConnection database;

        /// <summary>
        /// The constructor blocks until the table exists, so the async methods can be used right
        /// after construction.
        /// </summary>
        public PushDelDb(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            database.CreateTableAsync<PushDelModel>().Wait();
        }

        public Task<List<PushDelModel>> GetModelAsync()
        {
            return database.Table<PushDelModel>().ToListAsync();
        }

        public Task<List<PushDelModel>> GetModelTop10()
        {
            // No ORDER BY is given, so SQLite decides which ten rows come back.
            return database.QueryAsync<PushDelModel>("SELECT * FROM [PushDelModel] LIMIT 10");
        }

        public Task<PushDelModel> GetModelFromPushIdx(int push_idx)
        {
            // Returns null when none match.
            return database.Table<PushDelModel>().Where(i => i.Push_Idx == push_idx).FirstOrDefaultAsync();
        }

        public Task<int> SaveModelAsync(PushDelModel model)
        {
            // An ID of 0 marks a model not yet stored, so it is inserted; any other ID updates the
            // existing row.
            if (model.ID != 0)
                return database.UpdateAsync(model);
            return database.InsertAsync(model);
        }

        public Task<int> DeleteModelAsync(PushDelModel model)
        {
            return database.DeleteAsync(model);
        }
    }
}
