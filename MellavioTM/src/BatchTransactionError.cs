/*
 * One per-tool error from a batch upload, carrying the ToolID and MILSEC fields that
 * ToolTransactionRequest sends.
 */
using Newtonsoft.Json;

namespace Mellavio.TM
{
    public class BatchTransactionError
    {
        [JsonProperty("ToolID")]
        public string ToolId { get; set; }

        /// <summary>
        /// Typed as long here, while ToolTransactionRequest sends MILSEC as int.
        /// </summary>
        [JsonProperty("MILSEC")]
        public long Milliseconds { get; set; }

        [JsonProperty("error_message")]
        public string Message { get; set; }
    }
}
