/*
 * Static helpers over the sqlite-net async API for the app's local SQLite file. Every method opens
 * its own connection through NewConnection, so calls share no connection or transaction. CreateDB
 * creates the five tables. The Drop methods remove a table outright, so CreateDB must run again
 * before that table is used. The Clear methods drop and recreate in one call. Most methods report
 * an exception to App Center Crashes and then rethrow it, so callers still see the failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace Mellavio.TM
{
    public class DatabaseController
    {
        /// <summary>
        /// CreateTableAsync leaves an existing table and its rows in place and only adds missing
        /// columns, so it is safe to call before every first load. The method returns true or
        /// throws; it never returns false.
        /// </summary>
        public static async Task<bool> CreateDB()
        {
            try
            {
                var db = NewConnection();
                await db.CreateTableAsync<ToolModel>();
                await db.CreateTableAsync<ToolTransactionModel>();
                await db.CreateTableAsync<TransactionResponse>();
                await db.CreateTableAsync<Job>();
                await db.CreateTableAsync<AssociateByOutTo>();
                return true;
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace after the error is reported; the
                // same pattern repeats in the methods below.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Dropping removes the schema along with the rows; a later CreateDB brings the table back
        /// empty.
        /// </summary>
        public static async Task<bool> DropToolTable()
        {
            try
            {
                var db = NewConnection();
                await db.DropTableAsync<ToolModel>();
                return true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task<bool> DropJobTable()
        {
            try
            {
                var db = NewConnection();
                await db.DropTableAsync<Job>();
                return true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task<bool> DropAssociateByOutToTable()
        {
            try
            {
                var db = NewConnection();
                await db.DropTableAsync<AssociateByOutTo>();
                return true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Dropping and then creating empties the table and leaves it ready for use, unlike the
        /// Drop methods.
        /// </summary>
        public static async Task<bool> ClearTransactionTable()
        {
            try
            {
                var db = NewConnection();
                await db.DropTableAsync<ToolTransactionModel>();
                await db.CreateTableAsync<ToolTransactionModel>();
                return true;
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task ClearTransactionErrorTable()
        {
            try
            {
                var db = NewConnection();
                await db.DropTableAsync<TransactionResponse>();
                await db.CreateTableAsync<TransactionResponse>();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// The second argument runs the whole batch in one transaction, so if any row fails, none
        /// of the list is inserted.
        /// </summary>
        public static async Task AddTools(List<ToolModel> tools)
        {
            try
            {
                var db = NewConnection();
                await db.InsertAllAsync(tools, true);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task AddJobs(List<Job> jobs)
        {
            try
            {
                var db = NewConnection();
                await db.InsertAllAsync(jobs, true);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// The delete and the insert are separate calls, so if the insert fails the table is left
        /// empty.
        /// </summary>
        public static async Task ReplaceAssociateByOutTo(List<AssociateByOutTo> names)
        {
            try
            {
                var db = NewConnection();
                await db.DeleteAllAsync<AssociateByOutTo>();
                await db.InsertAllAsync(names, true);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Only SQLiteException is caught, and it is rethrown without being reported to Crashes,
        /// unlike in the other methods here.
        /// </summary>
        public static async Task AddTransactionErrors(params TransactionResponse[] transactionResponses)
        {
            try
            {
                var db = NewConnection();
                await db.InsertAllAsync(transactionResponses, true);
            }
            catch (SQLiteException)
            {
                throw;
            }
        }

        /// <summary>
        /// Each Get method returns a new list read from its table; an empty table gives an empty
        /// list.
        /// </summary>
        public static async Task<List<ToolModel>> GetAllTools()
        {
            try
            {
                var db = NewConnection();
                return await db.Table<ToolModel>().ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task<List<Job>> GetAllJobs()
        {
            try
            {
                var db = NewConnection();
                return await db.Table<Job>().ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task<List<AssociateByOutTo>> GetAllAssociateByOutTo()
        {
            try
            {
                var db = NewConnection();
                return await db.Table<AssociateByOutTo>().ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task<List<ToolTransactionModel>> GetAllTransactions()
        {
            try
            {
                var db = NewConnection();
                return await db.Table<ToolTransactionModel>().ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns only the transactions whose ToolDbId equals the given key; if none match, the
        /// list is empty.
        /// </summary>
        public static async Task<List<ToolTransactionModel>> GetTransactions(Guid toolDbId)
        {
            try
            {
                var db = NewConnection();
                return await db.Table<ToolTransactionModel>().Where(t => t.ToolDbId == toolDbId).ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task<List<TransactionResponse>> GetTransactionErrors()
        {
            try
            {
                var db = NewConnection();
                return await db.Table<TransactionResponse>().ToListAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Matches on ToolId and Description rather than on the key, and deletes only when exactly
        /// one row matches. With zero or two matches nothing is deleted and no error is raised.
        /// </summary>
        public static async Task DeleteTool(ToolModel tool)
        {
            try
            {
                var db = NewConnection();
                var list = await db.Table<ToolModel>().Where(t => t.ToolId == tool.ToolId && t.Description == tool.Description).ToListAsync();
                if (list.Count == 1)
                {
                    await db.DeleteAsync(list[0]);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Looks the row up by DbId first, so a transaction that is not stored is ignored rather
        /// than causing an error.
        /// </summary>
        public static async Task DeleteTransaction(ToolTransactionModel transaction)
        {
            try
            {
                var db = NewConnection();
                var list = await db.Table<ToolTransactionModel>().Where(t => t.DbId == transaction.DbId).ToListAsync();
                if (list.Count == 1)
                {
                    await db.DeleteAsync(list[0]);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        public static async Task DeleteTransactionError(TransactionResponse error)
        {
            try
            {
                var db = NewConnection();
                var list = await db.Table<TransactionResponse>().Where(t => t.DbId == error.DbId).ToListAsync();
                if (list.Count == 1)
                {
                    await db.DeleteAsync(list[0]);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }

        /// <summary>
        /// Each row is deleted by its primary key in its own statement. If one fails, rows already
        /// deleted stay deleted and the exception is rethrown. An empty list does nothing.
        /// </summary>
        public static async Task DeleteTransactions(List<ToolTransactionModel> transactions)
        {
            try
            {
                var db = NewConnection();

                foreach (var t in transactions)
                    await db.DeleteAsync(t);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }


        /// <summary>
        /// The path comes from FileHelper and Constants.DB_FILE_NAME; the true argument makes
        /// sqlite-net store DateTime values as ticks.
        /// </summary>
        private static SQLiteAsyncConnection NewConnection()
        {
            return new(FileHelper.Current.GetLocalFilePath(Constants.DB_FILE_NAME), true);
        }

        /// <summary>
        /// There is no try/catch, so failures reach the caller unreported. The tool is updated by
        /// primary key only. The transaction is upserted: UpdateAsync returns the number of rows
        /// changed, and a transaction not yet stored changes 0 rows, so it is inserted instead.
        /// Calling again with the same transaction updates the stored row.
        /// </summary>
        public static async Task SaveToolAndTransaction(ToolModel tool, ToolTransactionModel transaction)
        {
            var db = NewConnection();
            await db.UpdateAsync(tool);

            var rowsAffected = await db.UpdateAsync(transaction);
            if(rowsAffected <= 0)
                await db.InsertAsync(transaction);
        }

        public static async Task UpdateToolV2(ToolModel tool)
        {
            try
            {
                var db = NewConnection();
                await db.UpdateAsync(tool);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }
        
        /// <summary>
        /// Puts a tool back to a transaction's snapshot. The row is found through the transaction's
        /// ToolDbId, and nothing happens unless exactly one row matches.
        /// </summary>
        public static async Task UpdateToolFromTransaction(ToolTransactionModel transaction)
        {
            try
            {
                var db = NewConnection();
                var list = await db.Table<ToolModel>().Where(t => t.DbId == transaction.ToolDbId).ToListAsync();
                if(list.Count == 1)
                {
                    var tool = list[0];
                    var oldTool = transaction.OldTool;

                    // A transaction with no stored snapshot removes the tool row; any other
                    // transaction overwrites the row with its snapshot.
                    if(oldTool is null)
                    {
                        // Delete Tool
                        await db.DeleteAsync(tool);
                    }
                    else
                    {
                        // Update Tool; the stored copy has no DbId (it is not serialized), so the
                        // row's own key is put back.
                        oldTool.DbId = tool.DbId;
                        await db.UpdateAsync(oldTool);
                    }
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                throw;
            }
        }
    }
}
