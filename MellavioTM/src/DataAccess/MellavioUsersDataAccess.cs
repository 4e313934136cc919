/*
 * Fetches the Tool Management users for the signed-in account's customer from the IFSAuth
 * endpoint. It reads Account directly, so an account must already be set.
 */
using Mellavio.TM.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Mellavio.TM.DataAccess
{
	public class MellavioUsersDataAccess : BaseDataAccess
	{
		public static async Task<List<MellavioUser>> GetList()
		{
			var account = AppContext.Current.Account;

			return await GetWithUrl<List<MellavioUser>>($"{Constants.BaseURL}appname=IFSAuth&prgname=HTTP&arguments=-AV3%23UserInfo&customer_internal_id={account.CustomerInternalId}&app_name=Tool Management");
		
		}
	}
}
