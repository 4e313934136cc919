/*
 * Response shapes for batch tool transactions: the two IDs returned when a batch is submitted, and
 * the status later read back with them.
 */
using Newtonsoft.Json;

namespace Mellavio.TM
{
	public class BatchTransactionsResponse : MellavioServerResponse
	{
        [JsonProperty("ID1")]
        public int ID1 { get; set; }

		[JsonProperty("ID2")]
		public int ID2 { get; set; }

	}

	public class TransactionStatusResponse
	{
		[JsonProperty("Status")]
		public TransactionStatus Status { get; set; }
	}
}
