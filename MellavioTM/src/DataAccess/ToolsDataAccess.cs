/*
 * Server calls for tools: listing, filtered lookups and batch transactions, all through the
 * customer-scoped helpers. Batch submission returns two IDs, which GetTransactionState later
 * passes to CheckBatchStatus to read the batch's status.
 */
using Mellavio.TM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mellavio.TM.DataAccess
{
	public class ToolsDataAccess : BaseDataAccess
	{
		const string ACTION = "Tool";

		public static async Task<List<ToolModel>> GetList()
		{
			return await Get<List<ToolModel>>(ACTION);
		}

		public static async Task<ToolModel> Get(string toolID)
		{
			var query = new Dictionary<string, object>() {
				{ "ToolID", toolID }
			};

			var tools = await Get<List<ToolModel>>(ACTION, query);
			// Returns the first match, or null when the response is null or empty.
			if(tools?.Count > 0)
			{
				return tools[0];
			} else
			{
				return null;
			}
		}

		public static async Task<List<ToolModel>> GetList(string outTo, string status)
		{
			// A null outTo or status is left out of the query, so that filter is not sent.
			var query = new Dictionary<string, object>() {
				{ "Out_To", outTo },
				{ "Status", status }
			};

			return await Get<List<ToolModel>>(ACTION, query);
		}

		public static async Task<BatchTransactionsResponse> BatchTransactions(List<ToolTransactionRequest> transactions)
        {
			return await Put<BatchTransactionsResponse>("BatchTransactions", transactions);
		}

		public static async Task<TransactionStatusResponse> GetTransactionState(int id1, int id2)
        {
			var query = new Dictionary<string, object>()
			{
				{ "ID1", id1 },
				{ "ID2", id2 },
			};
			return await Get<TransactionStatusResponse>("CheckBatchStatus", query);
		}
	}
}
