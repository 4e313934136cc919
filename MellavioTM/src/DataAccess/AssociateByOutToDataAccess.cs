/*
 * Fetches the AssociateByOutTo list through the shared GET helper, which adds the customer's
 * address and ship-to to the URL.
 */
using Mellavio.TM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mellavio.TM.DataAccess
{
	public class AssociateByOutToDataAccess : BaseDataAccess
	{
		const string ACTION = "AssociateByOutTo";

		public static async Task<List<AssociateByOutTo>> GetList()
		{
			return await Get<List<AssociateByOutTo>>(ACTION);
		}
	}
}
