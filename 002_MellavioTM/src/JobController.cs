using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mellavio.TM.DataAccess;

namespace Mellavio.TM
{
    public class JobController: BaseController
    {
        /// <summary>
        /// Process-wide cache; null means not loaded. Filled from the local table, or from the
        /// server when that table is empty.
        /// </summary>
        private static List<Job>? jobs;
        public static async Task<List<Job>> GetJobList()
        {
            if (jobs is null)
            {
                var dbCreated = await DatabaseController.CreateDB();
                if (dbCreated is false)
                    throw new Exception("Error Creating Database");

                jobs = await DatabaseController.GetAllJobs();

                if (jobs is null || jobs.Count == 0)
                {
                    // An empty local table is taken as a first run, so the list is fetched and
                    // stored for offline use.
                    jobs = await JobsDataAccess.GetList();

                    await DatabaseController.AddJobs(jobs);
                }
            }

            return jobs;
        }

        /// <summary>
        /// Forces the next GetJobList to reread the database.
        /// </summary>
        public static void ClearCache()
        {
            jobs = null;
        }
    }
}
