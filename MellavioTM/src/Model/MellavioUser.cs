/*
 * JSON models for users and their tool-management settings, mapped to the server's snake_case
 * field names. MellavioUser holds a ToolManagement, which holds a UserConfig, and Security reads
 * and writes through that chain. UpdateMellavioUserRequest carries a subset of the user fields for
 * updates, while UserClaims is a plain holder with no JSON mapping.
 */
using Newtonsoft.Json;

namespace Mellavio.TM.Model
{
	public class MellavioUser
	{
		[JsonProperty("user_name")]
		public string Username { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }

		[JsonProperty("user_full_name")]
		public string UserFullName { get; set; }

		[JsonProperty("user_email")]
		public string Email { get; set; }

		[JsonProperty("is_app_user")]
		public bool IsAppUser { get; set; }

		[JsonProperty("manager_user_name")]
		public string ManagerUserName { get; set; }

		[JsonProperty("manager_full_name")]
		public string ManagerFullName { get; set; }

		[JsonProperty("tool_management")]
		public ToolManagement ToolManagement { get; set; }

		[JsonProperty("user_phone")]
		public string UserPhone { get; set; }

		/// <summary>
		/// Not serialized. It reads as SecurityLevel.User when ToolManagement or UserConfig is
		/// missing, and in that case a set is dropped, so a later read still returns User.
		/// </summary>
		[JsonIgnore]
		public SecurityLevel Security
        {
			get
			{
				return ToolManagement?.UserConfig?.SecurityLevel ?? SecurityLevel.User;
			}
			set
            {
				if(ToolManagement?.UserConfig != null)
                {
					ToolManagement.UserConfig.SecurityLevel = value;
                }
            }
        }
	}

	/// <summary>
	/// Holds only the fields sent on update, under the same JSON names as MellavioUser.
	/// </summary>
	public class UpdateMellavioUserRequest
    {
		[JsonProperty("user_name")]
		public string Username { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }

		[JsonProperty("user_email")]
		public string Email { get; set; }

		[JsonProperty("tool_management")]
		public ToolManagement ToolManagement { get; set; }
	}

	public class ToolManagement
	{
		[JsonProperty("user_config")]
		public UserConfig UserConfig { get; set; }
	}

	public class UserConfig
	{
		[JsonProperty("is_admin")]
		public bool IsAdmin { get; set; }

		[JsonProperty("is_project_manager")]
		public bool IsProjectManager { get; set; }

		[JsonProperty("vacation_balance")]
		public double VacationBalance { get; set; }

		[JsonProperty("hire_date")]
		public int HireDate { get; set; }

		[JsonProperty("security_level")]
		public SecurityLevel SecurityLevel { get; set; }

		[JsonProperty("allow_BOM_release")]
		public bool AllowBOMRelease { get; set; }

		[JsonProperty("allow_VAS_release")]
		public bool AllowVASRelease { get; set; }
	}

	/// <summary>
	/// Has no JsonProperty attributes, so if it is serialized, the property names are used as they
	/// stand.
	/// </summary>
	public class UserClaims
	{
		public string Name { get; set; }
		public string MellavioToken { get; set; }
		public int AddressNumber { get; set; }
		public int ShipTo { get; set; }
		public int CompanyID { get; set; }
		public bool IsAdmin { get; set; }
	}
}
