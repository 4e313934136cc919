/*
 * Builds the server form of a queued transaction. It copies every base tool field from the
 * NewValue snapshot, then adds the action, the time of day and per-action adjustments.
 * TransactionController builds one per queued transaction before a batch upload.
 */
using Mellavio.TM.Utility;
using Newtonsoft.Json;
using System;

namespace Mellavio.TM
{
    public class ToolTransactionRequest : BaseToolModel
    {
        [JsonProperty("ActionCode")]
        public ToolAction Action { get; set; }

        [JsonProperty("MILSEC")]
        public int Milliseconds { get; set; }

        [JsonProperty("TimeUpdated")]
        public int TimeUpdated { get; set; }  // Integer type in military hours and minutes (eg 1530, 945)

        public ToolTransactionRequest()
        {
        }

        public ToolTransactionRequest(ToolTransactionModel transaction)
        {
            var serializedTool = JsonConvert.SerializeObject(transaction.Tool);
            // The JSON round trip copies fields by their JSON names, so ToolModel's JsonIgnore
            // members and DbId are not carried over.
            JsonConvert.PopulateObject(serializedTool, this);
            // Milliseconds since midnight, which always fit in an int. For example, 15:30:00.250
            // gives 55800250.
            Milliseconds = Convert.ToInt32(transaction.Date.TimeOfDay.TotalMilliseconds);

            // A check-in detaches the tool from its job and clears two rent fields before upload.
            if (transaction.ActionCode == ActionCode.CheckIn)
            {
                JobInternalId = 0;
                JobId = null;
                JobName = null;
                RentKicker = 0;
                RentMaxPerc = 0;
            }
            TimeUpdated = transaction.Date.TimeOfDay.ToMilitaryTime();

            switch (transaction.ActionCode)
            {
                case ActionCode.CheckIn:
                    Action = ToolAction.CheckIn;
                    break;
                case ActionCode.CheckOut:
                    Action = ToolAction.CheckOut;
                    break;
                case ActionCode.AddTool:
                    Action = ToolAction.Add;
                    // A newly added tool is always sent as checked in, whatever status the
                    // snapshot held.
                    Status = "I";
                    break;
                case ActionCode.EditTool:
                    Action = ToolAction.Update;
                    break;
                case ActionCode.DeleteTool:
                    Action = ToolAction.Delete;
                    break;
                default:
                    // An unmapped action code throws here, which stops the whole request list from
                    // being built.
                    throw new NotImplementedException();
            }
        }
    }
}
