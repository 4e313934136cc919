/*
 * Fetches the job list with the Job action through the shared customer-scoped GET helper.
 */
using Mellavio.TM.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mellavio.TM.DataAccess
{
    public class JobsDataAccess : BaseDataAccess
    {
        const string ACTION = "Job";

        public static async Task<List<Job>> GetList() {
			return await Get<List<Job>>(ACTION);
		}
    }
}
