/*
 * Models the account returned at sign-in, including a customer's tool-management settings and the
 * user's security level. Json.NET fills the nested classes from the snake_case keys. The two
 * computed properties read through that optional nesting, so callers never have to null-check it.
 * TransactionController reads ToolManagement.CustomerConfig to stamp AddressNumber and ShipTo on
 * the sync errors it stores.
 */
using Newtonsoft.Json;

namespace Mellavio.TM
{
    public class Account
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("customer_internal_id")]
        public int CustomerInternalId { get; set; }

        [JsonProperty("customer_name")]
        public string CustomerName { get; set; }

        [JsonProperty("customer_notes")]
        public string CustomerNotes { get; set; }

        [JsonProperty("user_email")]
        public string UserEmail { get; set; }

        [JsonProperty("is_app_user")]
        public bool IsAppUser { get; set; }

        [JsonProperty("tool_management")]
        public AppConfig ToolManagement { get; set; }

        /// <summary>
        /// Falls back to SecurityLevel.User when tool_management or user_config is missing, so an
        /// incomplete payload never grants raised rights.
        /// </summary>
        public SecurityLevel Security => ToolManagement?.UserConfig?.SecurityLevel ?? SecurityLevel.User;
        /// <summary>
        /// False unless the customer config is present and enables it.
        /// </summary>
        public bool DeliverReceiptProcess => ToolManagement?.CustomerConfig?.DeliverReceiptProcess ?? false;

        public class AppConfig
        {
            [JsonProperty("app_name")]
            public string AppName { get; set; }

            [JsonProperty("base_url")]
            public string BaseUrl { get; set; }

            [JsonProperty("customer_config")]
            public CustomerConfig CustomerConfig { get; set; }

            [JsonProperty("user_config")]
            public UserConfig UserConfig { get; set; }
        }

        public class CustomerConfig
        {
            [JsonProperty("address_number")]
            public int AddressNumber { get; set; }

            [JsonProperty("ship_to")]
            public int ShipTo { get; set; }

            /// <summary>
            /// Deserialized from out_user_only.
            /// </summary>
            [JsonProperty("out_user_only")]
            public bool OutUserOnly { get; set; }

            [JsonProperty("deliver_receipt_process")]
            public bool DeliverReceiptProcess { get; set; }
        }

        public class UserConfig
        {
            [JsonProperty("security_level")]
            public SecurityLevel SecurityLevel { get; set; }
        }
    }
}
