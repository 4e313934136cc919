/*
 * A job that tools can be assigned to. It is read from the server and cached as a SQLite row, with
 * a display label that stands in for "no job".
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Mellavio.TM
{
    public class Job
    {
        /// <summary>
        /// Ignore keeps this computed label out of the SQLite table, and JsonIgnore keeps it out of
        /// the server payload.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string PrintedName
        {
            get
            {
                // InternalId 0 means no job. For example, InternalId 12 with JobId "A1" and
                // JobName "Main" gives "A1 - Main", while InternalId 0 gives "NONE".
                if (InternalId != 0)
                {
                    return $"{JobId} - {JobName}";
                }

                return "NONE";
            }
        }

        [JsonProperty("InternalID")]
        public int InternalId { get; set; }

        [JsonProperty("JobID")]
        public string JobId { get; set; }

        [JsonProperty("JobName")]
        public string JobName { get; set; }

        [JsonProperty("GenContIntID")]
        public int GenContIntId { get; set; }

        [JsonProperty("GenCont")]
        public string GenCont { get; set; }

        [JsonProperty("ProjectManagerID")]
        public int ProjectManagerId { get; set; }

        [JsonProperty("ProjectManager")]
        public string ProjectManager { get; set; }

        [JsonProperty("RentalPercent")]
        public int RentalPercent { get; set; }

        [JsonProperty("RentalKicker")]
        public int RentalKicker { get; set; }

        [JsonProperty("MaxRental")]
        public int MaxRental { get; set; }

        [JsonProperty("Active")]
        public bool Active { get; set; }

        [JsonProperty("UsageCount")]
        public int UsageCount { get; set; }

        /// <summary>
        /// A client-side key that is new for every instance, including each one deserialized from
        /// JSON. The public setter lets a stored value replace it.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        public Guid DbId { get; set; } = Guid.NewGuid();
    }
}
