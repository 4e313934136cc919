/*
 * The tool as the app stores and shows it. It extends BaseToolModel with a local SQLite key, an
 * edit state and UI-only flags and labels. Ignore and JsonIgnore keep those flags and labels out
 * of both the table and the server JSON.
 */
using System;
using Mellavio.TM.Utility;
using Newtonsoft.Json;
using SQLite;

namespace Mellavio.TM
{
    public class ToolModel : BaseToolModel
    {
        /// <summary>
        /// Stored and serialized like the base fields.
        /// </summary>
        public EditState EditState { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool IsUnmodified => EditState == EditState.Unmodified;

        [Ignore]
        [JsonIgnore]
        public bool IsOutOfService => !string.IsNullOrWhiteSpace(OutOfServiceReason);

        [Ignore]
        [JsonIgnore]
        public string PrintedCheckOutDate => $"{DateOut.ToJulianDate().ToMellavioString()}";

        [Ignore]
        [JsonIgnore]
        public string PrintedStatus => PrintedToolStatus.GetPrintedValue(Status);

        /// <summary>
        /// CanCheckInOut and CanEdit are set per screen and are never saved.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool CanCheckInOut { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool CanEdit { get; set; }

        [Ignore]
        [JsonIgnore]
        public string EditText
        {
            get => CanEdit ? $" Edit " : " View ";
        }

        /// <summary>
        /// A blank filter matches every tool. Otherwise a tool matches when any one of six fields
        /// contains the text. PrintedStatus is searched, so the displayed words such as "Checked
        /// In" match, not the raw letter.
        /// </summary>
        public bool IsFilteredBy(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return true;

            return Serial.ContainsString(filter) || Description.ContainsString(filter) || PrintedStatus.ContainsString(filter) || ToolId.ContainsString(filter) || OutTo.ContainsString(filter) || Location.ContainsString(filter);
        }

        [PrimaryKey]
        [JsonIgnore]
        public Guid DbId { get; set; } = Guid.NewGuid();
    }
}
