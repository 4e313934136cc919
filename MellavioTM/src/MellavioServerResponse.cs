/*
 * The general server reply: a success flag plus an error message.
 */
using Newtonsoft.Json;

namespace Mellavio.TM
{
    public class MellavioServerResponse
    {
        [JsonProperty("Success")]
        public bool Success { get; set; }

        [JsonProperty("error_message")]
        public string Error { get; set; }
    }
}
