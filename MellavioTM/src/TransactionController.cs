using Mellavio.TM.DataAccess;
using Mellavio.TM.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Mellavio.TM
{
    public class TransactionController : BaseController
    {
        /// <summary>
        /// Delay between status polls while the server still reports the batch as not completed.
        /// </summary>
        private const int REFRESH_INTERVAL = 5 * 1000;  // Number of milliseconds

        /// <summary>
        /// Maps each stored transaction to its upload form; an empty list gives an empty list.
        /// </summary>
        public static List<ToolTransactionRequest> GenerateTransactionRequests (List<ToolTransactionModel> transactions)
        {
            return transactions.Select(x => new ToolTransactionRequest(x)).ToList();
        }
         
        public static async Task<List<ToolTransactionModel>> GetTransactions()
        {
            return await DatabaseController.GetAllTransactions();
        }

        /// <summary>
        /// Delete the transactions and restore the tool to its current change state
        /// </summary>
        public static async Task DeleteTransactionAndAllAfter(ToolTransactionModel transaction)
        {
            var dbTransactions = await DatabaseController.GetTransactions(transaction.ToolDbId);
            var transactionsToDelete = dbTransactions.FindAll(t => t.Date >= transaction.Date);
            await DatabaseController.DeleteTransactions(transactionsToDelete);
            // Runs after the deletes so the tool is rewritten from the earliest removed
            // transaction.
            await DatabaseController.UpdateToolFromTransaction(transaction);
            // Refreshes the in-memory list so the screen shows the restored tool.
            await ToolController.RefreshToolList();
        }

        /// <summary>
        /// Uploads transactions to the server.
        /// </summary>
        public static async Task SyncTransactions()
        {
            var transactions = await DatabaseController.GetAllTransactions();

            // A null or empty table skips the upload but still clears the table and refreshes
            // below.
            if (transactions?.Count > 0)
            {
                var transactionCopies = transactions.Select(x => new ToolTransactionRequest(x)).ToList();

                //  Need to get rid of the outTo for these transactions.
                foreach (var transactionCopy in transactionCopies)
                {
                    // Check-in and rejected transactions go up with no OutTo.
                    if ("I".EqualsIgnoreCase(transactionCopy.Status) || "R".EqualsIgnoreCase(transactionCopy.Status))
                    {
                        transactionCopy.OutTo = null;
                    }
                }

                var response = await ToolsDataAccess.BatchTransactions(transactionCopies);
                // A timeout or server errors are stored as sync errors for the Errors page, and
                // the queue is kept for review and the next sync.
                var errors = await ServerCompletedProcessing(response.ID1, response.ID2);
                var config = AppContext.Current.Account.ToolManagement.CustomerConfig;
                await DatabaseController.AddTransactionErrors(errors.Select(e => new TransactionResponse
                {
                    AddressNumber = config.AddressNumber,
                    ShipTo = config.ShipTo,
                    ErrorCode = "1",
                    ErrorMessage = e.Message,
                }).ToArray());
                if (errors.Count > 0)
                    return;
            }

            // The local queue is cleared only after a sync that the server completed without
            // errors; if the upload or polling throws, this line is not reached and the queue stays.
            await DatabaseController.ClearTransactionTable();
            await ToolController.RefreshDatabase();
        }

        /// <summary>
        /// Wait for the server to complete processing of tool transactions checking it every 5 seconds to
        /// see if the processing status has changed.
        /// </summary>
        private static async Task<List<Exception>> ServerCompletedProcessing(int id1, int id2)
        {
            var exceptions = new List<Exception>();

            bool done = false;
            var startTime = DateTime.Now;
            while (!done)
            {
                var response = await ToolsDataAccess.GetTransactionState(id1, id2);               
                switch(response.Status)
                {
                    case TransactionStatus.Completed:
                        done = true;
                        break;

                    case TransactionStatus.CompletedWithErrors:
                        exceptions.Add(new Exception("Errors while synchronising. Please check your email."));
                        done = true;
                        break;

                    default:
                        // Only statuses other than Completed and CompletedWithErrors count toward
                        // the 10 minute timeout.
                        if((DateTime.Now - startTime).TotalMinutes > 10)
                        {
                            exceptions.Add(new Exception("Process has timed out. Please try Again."));
                            done = true;
                        }
                        break;
                }

                // Waits only on NotCompleted; any other unfinished status polls again at once.
                if (response.Status == TransactionStatus.NotCompleted)
                {
                    await Task.Delay(REFRESH_INTERVAL);
                }
            }

            return exceptions;
        }


    }
}
