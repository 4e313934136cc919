/*
 * An associate name stored as a local SQLite row, under a key generated on the client.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace Mellavio.TM
{
    public class AssociateByOutTo 
    {
        /// <summary>
        /// A fresh Guid per instance, excluded from JSON, so it never travels to the server.
        /// </summary>
        [PrimaryKey]
        [JsonIgnore]
        public Guid DbId { get; set; } = Guid.NewGuid();

        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
