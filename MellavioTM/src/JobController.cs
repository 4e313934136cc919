/*
 * Loads the job list once and keeps it in a static field. It reads from the local database when
 * that has rows; otherwise it fetches through JobsDataAccess and saves the result locally.
 * ClearCache makes the next call reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mellavio.TM.DataAccess;

namespace Mellavio.TM
{
    public class JobController: BaseController
    {
        private static List<Job>? jobs;
        public static async Task<List<Job>> GetJobList()
        {
            if (jobs is null)
            {
                var dbCreated = await DatabaseController.CreateDB();
                if (dbCreated is false)
                    throw new Exception("Error Creating Database");

                var list = await DatabaseController.GetAllJobs();

                // An empty local table, as after DropJobTable, triggers the remote fetch.
                if (list is null || list.Count == 0)
                {
                    list = await JobsDataAccess.GetList();

                    await DatabaseController.AddJobs(list);
                }

                // Cached only once loaded, so a failed fetch is tried again on the next call.
                jobs = list;
            }

            return jobs;
        }

        public static void ClearCache()
        {
            jobs = null;
        }
    }
}
