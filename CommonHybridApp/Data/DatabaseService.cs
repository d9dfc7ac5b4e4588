using System.Collections.Generic;
using System.Threading.Tasks;
using CommonHybridApp.Model;
using SQLite;

namespace CommonHybridApp.Data
{
    /// <summary>
    /// Local SQLite store of DatabaseModel rows (회원 정보).
    /// </summary>
    public class DatabaseService
    {
        private readonly SQLiteAsyncConnection database;

        public DatabaseService(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            database.CreateTableAsync<DatabaseModel>().Wait();
        }

        public Task<List<DatabaseModel>> GetModelAsync()
        {
            return database.Table<DatabaseModel>().ToListAsync();
        }

        public Task<int> SaveModelAsync(DatabaseModel model)
        {
            // ID 0 은 새 행이므로 추가, 그 외는 수정
            if (model.ID != 0)
                return database.UpdateAsync(model);
            return database.InsertAsync(model);
        }
    }
}
