/*
 * Loads the list of names that tools can be out to, preferring the server and falling back to the
 * local database. When online, it fetches app usernames if the customer config sets OutUserOnly,
 * and the server's AssociateByOutTo list otherwise, then replaces the local copy.
 */
using Mellavio.TM.Model;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

using DA = Mellavio.TM.DataAccess;

namespace Mellavio.TM.Controllers
{
	public class AssociateByOutToController
	{
		public static async Task<List<AssociateByOutTo>> GetAssociateByOutToList()
		{
			await DatabaseController.CreateDB();

			List<AssociateByOutTo> result = null;
			
			if (Connectivity.NetworkAccess == NetworkAccess.Internet)
			{
				try
				{
					// A null Account throws here, and the catch then turns that into the database
					// fallback.
					if (AppContext.Current.Account.ToolManagement?.CustomerConfig?.OutUserOnly == true)
					{
						var users = await DA.MellavioUsersDataAccess.GetList();
						result = users.OrderBy(x => x.Username).Select(x => new AssociateByOutTo()
						{
							Name = x.Username,
						}).ToList();
					} else
					{
						result = await DA.AssociateByOutToDataAccess.GetList();
					}
					// If this replace fails after a successful fetch, the error is reported but
					// the fetched list is still returned.
					await DatabaseController.ReplaceAssociateByOutTo(result);
				} catch(Exception ex)
                {
					Crashes.TrackError(ex);
                }
			}

			if (result == null)
			{
				result = await DatabaseController.GetAllAssociateByOutTo();
			}

			return result;


		}
	}
}
