/*
 * A queued local change to one tool. It keeps JSON snapshots of the tool after the change
 * (NewValue) and before it (OldValue), and rebuilds ToolModel objects from them on demand.
 * TransactionController turns the queue into ToolTransactionRequest objects for upload, and it
 * uses Date to remove a transaction together with the later ones.
 */
using System;
using Mellavio.TM.Utility;
using Newtonsoft.Json;
using SQLite;

namespace Mellavio.TM
{
    public class ToolTransactionModel
    {
        private ToolModel tool;
        private ToolModel oldTool;

        [PrimaryKey]
        public Guid DbId { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Links the entry to ToolModel.DbId. It stays Guid.Empty when the parameterless
        /// constructor is used.
        /// </summary>
        public Guid ToolDbId { get; set; } = Guid.Empty;

        /// <summary>
        /// Local time at construction. DeleteTransactionAndAllAfter removes every entry for the
        /// same tool with a Date at or after this one.
        /// </summary>
        public DateTime Date { get; set; } = DateTime.Now;

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public ActionCode ActionCode { get; set; }

        [Ignore]
        public string PrintedActionCode => ActionCode.GetPrintedValue();

        [Ignore]
        public ToolModel Tool
        {
            get
            {
                // Deserializes once and then caches the result. Changing NewValue after the first
                // read does not change Tool.
                if (tool == null && !string.IsNullOrWhiteSpace(NewValue))
                {
                    tool = JsonConvert.DeserializeObject<ToolModel>(NewValue);
                }
                return tool;
            }
        }

        [Ignore]
        public ToolModel OldTool
        {
            get
            {
                if(oldTool == null && !string.IsNullOrWhiteSpace(OldValue))
                {
                    oldTool = JsonConvert.DeserializeObject<ToolModel>(OldValue);
                }

                return oldTool;
            }
        }

        [Ignore]
        public bool IsCheckedIn
        {
            // Compares Status to "I" without regard to case.
            get => string.Compare(Tool.Status, "I", StringComparison.OrdinalIgnoreCase) == 0;
        }

        [Ignore]
        public bool IsCheckedOut
        {
            // Any status other than "I" counts as checked out, including "M", "P" and "R".
            get => ! IsCheckedIn; 
        }

        public ToolTransactionModel()
        {
        }

        /// <summary>
        /// Sets only the tool link. The caller still has to fill NewValue, OldValue and ActionCode.
        /// </summary>
        public ToolTransactionModel(ToolModel tool)
        {
            ToolDbId = tool.DbId;
        }
    }
}
