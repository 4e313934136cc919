/*
 * A per-transaction result or error saved in SQLite under a local Guid key. SyncTransactions
 * creates these with ErrorCode "1" and the customer's address and ship-to values.
 * TransactionErrorController lists and deletes them.
 */
using Newtonsoft.Json;
using System;
using SQLite;

namespace Mellavio.TM
{
    public class TransactionResponse
    {
        [PrimaryKey]
        public Guid DbId { get; set; } = Guid.NewGuid();

        [JsonProperty("AddressNumber")]
        public int AddressNumber { get; set; }

        [JsonProperty("ShipTo")]
        public int ShipTo { get; set; }

        [JsonProperty("ToolID")]
        public string ToolId { get; set; }

        [JsonProperty("MILSEC")]
        public int MilliSeconds { get; set; }

        [JsonProperty("ErrorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("ErrorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("Action")]
        public string Action { get; set; }

        /// <summary>
        /// Includes every field except DbId and Action.
        /// </summary>
        public override string ToString()
        {
            return $"AddressNumber={AddressNumber}, ShipTo={ShipTo}, ToolId={ToolId}, MilliSeconds={MilliSeconds}, ErrorCode={ErrorCode}, ErrorMessage={ErrorMessage}";
        }

        /// <summary>
        /// Any code other than "0" counts as an error. For example, the "1" written by
        /// SyncTransactions does.
        /// </summary>
        public bool IsError => !ErrorCode.Equals("0");
    }
}
