/*
 * Reads and deletes the sync errors stored locally as TransactionResponse rows. SyncTransactions
 * adds those rows, and this controller only passes the calls through to DatabaseController.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mellavio.TM
{
    public class TransactionErrorController : BaseController
    {
        public static async Task<List<TransactionResponse>> GetTransactionErrors()
        {
            return await DatabaseController.GetTransactionErrors();
        }

        public static async Task DeleteTransactionError(TransactionResponse error)
        {
            await DatabaseController.DeleteTransactionError(error);
        }

        /// <summary>
        /// Removes every stored error at once, unlike DeleteTransactionError, which removes one
        /// row.
        /// </summary>
        public static async Task DeleteTransactionErrors()
        {
            await DatabaseController.ClearTransactionErrorTable();
        }
    }
}
