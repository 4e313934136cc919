/*
 * Lists the reasons a tool can be out of service, as one-letter keys with display text. The Items
 * list feeds pickers, and GetItem looks up an entry by key.
 */
using System.Collections.Generic;
using Mellavio.TM.Utility;

namespace Mellavio.TM
{
    public static class OutOfServiceStatus
    {
        public const string Damaged = "D";
        public const string OutOfService = "O";
        public const string Stolen = "S";
        public const string Lost = "L";

        /// <summary>
        /// The first entry has a blank key and blank text, so a picker built from this list offers
        /// a blank choice ahead of the real reasons.
        /// </summary>
        public static readonly List<ListItem> Items = new List<ListItem>
        {
            new ListItem{ Key = "", Text = "" },
            new ListItem{ Key = Damaged, Text = "Damaged"},
            new ListItem{ Key = OutOfService, Text = "Out of Service Permanently"},
            new ListItem{ Key = Stolen, Text = "Stolen"},
            new ListItem{ Key = Lost, Text = "Lost"},
        };

        public static ListItem GetItem(string key)
        {
            foreach(var item in Items)
            {
                // Matching ignores case under the invariant culture, so "d" finds Damaged.
                if (string.Equals(key, item.Key, System.StringComparison.InvariantCultureIgnoreCase))
                    return item;
            }
            // Returned when no key matches, for example for an unknown letter or a null key.
            return null;
        }
    }
}
