/*
 * Builds the sign-in request body that Json.NET serializes to snake_case keys.
 */
using Newtonsoft.Json;

namespace Mellavio.TM
{
    public class AuthRequest
    {
        [JsonProperty("user_name")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// A get-only property with a fixed value that Json.NET still writes out on every request.
        /// </summary>
        [JsonProperty("app_name")]
        public string Application { get; } = "Tool Management";
    }
}
