/*
 * Server calls made around sign-in, built on complete IFSAuth URLs instead of the customer-config
 * URL, so they work before an account exists. Login posts the credentials and returns the account.
 * The version check returns the first summary, or null after reporting any error.
 */
using Mellavio.TM.Model;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mellavio.TM.DataAccess
{
	public class LoginDataAccess : BaseDataAccess
	{
		public static async Task<Account> Login(AuthRequest model)
		{
			return await PostAnonymous<Account>($"{Constants.BaseURL}appname=IFSAuth&prgname=HTTP&arguments=-AV3%23AuthenticateUser", model);
		}

        public static async Task<VersionSummary> GetVersionSummary()
        {
			try
			{
				var summaries = await GetWithUrl<List<VersionSummary>>($"{Constants.BaseURL}appname=IFSAuth&prgname=HTTP&arguments=-AUAuth%23build&app=TMS");
				return summaries?.FirstOrDefault();
			}
			catch(Exception ex)
            {
				Crashes.TrackError(ex);
				return null;
            }
        }
	}
}
