/*
 * Holds the full set of tool fields exchanged with the server, using its exact JSON names.
 * ToolModel adds local state to it, and ToolTransactionRequest adds transaction metadata. Dates
 * arrive as integers, and the Printed properties convert some of them to and from DateTime through
 * the ToJulianDate and ToJulian utility extensions. PrintedToolStatus turns the one-letter Status
 * codes into display text.
 */
using System;
using Mellavio.TM.Utility;
using Newtonsoft.Json;

namespace Mellavio.TM
{
    public abstract class BaseToolModel
    {
        [JsonProperty("ToolID")]
        public string ToolId { get; set; }

        [JsonProperty("CategoryID")]
        public int CategoryId { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Serial")]
        public string Serial { get; set; }

        [JsonProperty("Value")]
        public int Value { get; set; }

        [JsonProperty("Location")]
        public string Location { get; set; }

        /// <summary>
        /// ToolTransactionRequest clears JobInternalId, JobId and JobName on check-in, so a
        /// returned tool is no longer tied to a job.
        /// </summary>
        [JsonProperty("JobInternalID")]
        public int JobInternalId { get; set; }

        [JsonProperty("JobID")]
        public string JobId { get; set; }

        [JsonProperty("JobName")]
        public string JobName { get; set; }

        [JsonProperty("ContInternalID")]
        public int ContInternalId { get; set; }

        [JsonProperty("GenContractor")]
        public string GenContractor { get; set; }

        /// <summary>
        /// Holds an OutOfServiceStatus key. Any non-blank value makes ToolModel.IsOutOfService
        /// true.
        /// </summary>
        [JsonProperty("OutOfServiceReason")]
        public string OutOfServiceReason { get; set; }

        /// <summary>
        /// Reset to 0, together with RentMaxPerc, when a check-in request is built.
        /// </summary>
        [JsonProperty("RentKicker")]
        public int RentKicker { get; set; }

        [JsonProperty("RentPercent")]
        public int RentPercent { get; set; }

        [JsonProperty("RentMaxPerc")]
        public int RentMaxPerc { get; set; }

        [JsonProperty("RentFlag")]
        public bool RentFlag { get; set; }

        [JsonProperty("RentOverride")]
        public bool RentOverride { get; set; }

        [JsonProperty("RentMonthly")]
        public int RentMonthly { get; set; }

        [JsonProperty("RentWeekly")]
        public int RentWeekly { get; set; }

        [JsonProperty("RentDaily")]
        public int RentDaily { get; set; }

        [JsonProperty("RentFlatFee")]
        public int RentFlatFee { get; set; }

        [JsonProperty("RentMaxMet")]
        public bool RentMaxMet { get; set; }

        /// <summary>
        /// A one-letter code such as "I", "O", "M", "P" or "R", decoded by
        /// PrintedToolStatus.GetPrintedValue.
        /// </summary>
        [JsonProperty("Status")]
        public string Status { get; set; }

        /// <summary>
        /// SyncTransactions sets this to null before upload whenever Status is "I" or "R".
        /// </summary>
        [JsonProperty("OutTo")]
        public string OutTo { get; set; }

        [JsonProperty("AssociateID")]
        public int AssociateId { get; set; }

        [JsonProperty("AssociateName")]
        public string AssociateName { get; set; }

        /// <summary>
        /// DateOut, DueDate, DateIn and the maintenance and service dates are integers in the same
        /// encoding as DateUpdated, not DateTime values.
        /// </summary>
        [JsonProperty("DateOut")]
        public int DateOut { get; set; }

        [JsonProperty("DueDate")]
        public int DueDate { get; set; }

        [JsonProperty("DateIn")]
        public int DateIn { get; set; }

        [JsonProperty("CompanyInternalID")]
        public int CompanyInternalId { get; set; }

        [JsonProperty("Company")]
        public string Company { get; set; }

        [JsonProperty("MaintInterval")]
        public int MaintInterval { get; set; }

        [JsonProperty("MaintDue")]
        public int MaintDue { get; set; }

        [JsonProperty("CalibInterval")]
        public int CalibInterval { get; set; }

        [JsonProperty("CalibDue")]
        public int CalibDue { get; set; }

        [JsonProperty("OSHAExp")]
        public int OshaExp { get; set; }

        [JsonProperty("DateServiceBegan")]
        public int DateServiceBegan { get; set; }

        [JsonProperty("DateServiceEnd")]
        public int DateServiceEnd { get; set; }

        [JsonProperty("NextServiceDate")]
        public int NextServiceDate { get; set; }

        [JsonProperty("ProjectManagerID")]
        public int ProjectManagerId { get; set; }

        [JsonProperty("ProjectManager")]
        public string ProjectManager { get; set; }

        [JsonProperty("User")]
        public string User { get; set; }

        [JsonProperty("DateUpdated")]
        public int DateUpdated { get; set; } // Integer type in Julian Date




        [JsonProperty("Notes")]
        public string Notes { get; set; }

        /// <summary>
        /// Both the getter and setter go through MaintDue, so a date picker bound here edits the
        /// integer field directly. JsonIgnore keeps the value from being sent twice.
        /// </summary>
        [JsonIgnore]
        public DateTime? PrintedMaintDue
        {
            get => MaintDue.ToJulianDate();
            set => MaintDue = value.ToJulian();
        }

        /// <summary>
        /// The same two-way conversion as PrintedMaintDue, applied to DueDate.
        /// </summary>
        [JsonIgnore]
        public DateTime? PrintedDueDate
        {
            get => DueDate.ToJulianDate();
            set => DueDate = value.ToJulian();
        }

        /// <summary>
        /// A zero interval shows as blank. For example, 0 gives "" and 30 gives "30".
        /// </summary>
        [JsonIgnore]
        public string PrintedMaintInterval => MaintInterval == 0 ? "" : MaintInterval.ToString();
    }

    /// <summary>
    /// Display text for the tool status codes.
    /// </summary>
    public static class PrintedToolStatus
    {
        public const string CheckedIn = "Checked In";
        public const string CheckedOutToAssociate = "Checked Out to Associate";
        public const string CheckedOutForMaintenance = "Checked Out for Maintenance";
        public const string DeliverToAssociate = "Deliver to Associate";
        public const string Rejected = "Rejected";

        public static string GetPrintedValue(string text)
        {
            switch (text)
            {
                case "I":
                    return CheckedIn;
                case "O":
                    return CheckedOutToAssociate;
                case "M":
                    return CheckedOutForMaintenance;
                case "P":
                    return DeliverToAssociate;
                case "R":
                    return Rejected;
                default:
                    // Unrecognised codes pass through unchanged, so "X" stays "X" and null stays
                    // null.
                    return text;
            }
        }
    }
}
