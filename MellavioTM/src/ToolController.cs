/*
 * Keeps an in-memory copy of the local tool table and applies every tool edit. GetToolList fills
 * the static cache from the database, or from ToolsDataAccess when the table is empty, and the
 * category overload filters and sorts that cache. Each edit method sets EditState and serializes
 * the tool before and after the change to JSON. It then writes the tool and a ToolTransactionModel
 * holding those snapshots through DatabaseController, and reloads the cache from the database.
 * Deleted tools stay stored with EditState.Deleted and are only hidden from the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellavio.TM.Controllers;
using Mellavio.TM.DataAccess;
using Newtonsoft.Json;

namespace Mellavio.TM
{
    public class ToolController : BaseController
    {
        /// <summary>
        /// Null means not loaded; ClearDatabase sets it back to null so that the next GetToolList
        /// reloads.
        /// </summary>
        private static List<ToolModel>? _tools;

        public static async Task<List<ToolModel>> GetToolList(bool includeDeleted = false)
        {
            if (_tools is null)
            {
                var dbCreated = await DatabaseController.CreateDB();
                if (dbCreated is false)
                    throw new Exception("Error Creating Database");

                var tools = await DatabaseController.GetAllTools();

                if (tools is null || tools.Count == 0)
                {
                    tools = await ToolsDataAccess.GetList();
                    await DatabaseController.AddTools(tools);
                }

                // Cached only once loaded, so a failed fetch is tried again on the next call.
                _tools = tools;
            }

            // Both branches return a new list, but the ToolModel objects in it are the cached
            // ones, so changing a returned tool changes the cache too.
            return includeDeleted switch
            {
                true => new List<ToolModel>(_tools),
                false => _tools.FindAll(t => t.EditState != EditState.Deleted),
            };
        }

        public static async Task<List<ToolModel>> GetReadyToolList()
        {
            return await GetToolList(ToolCategory.ReceiveTools);
        }

        /// <summary>
        /// Builds on GetToolList(), so deleted tools never appear in these lists. A MaintDue or
        /// DateOut of 0 is treated as not set.
        /// </summary>
        public static async Task<List<ToolModel>> GetToolList(ToolCategory category)
        {
            // Dates are compared as ToJulian values. For example, a tool with Status "o", a
            // nonzero DateOut and a DueDate before today's value appears in both CheckedOut and
            // CheckedOutLate, unless it is out of service.
            var now = DateTime.Now;
            var julianToday = now.ToJulian();
            // Needs a logged-in account: after Logout, Account is null and this line throws.
            var user = AppContext.Current.Account.UserName;
            var tools = await GetToolList();

            // Every category except OutOfService leaves out-of-service tools. ReceiveTools lists the
            // user's delivered or rejected tools, and keeps those the user has changed until a sync.
            return category switch
            {
                ToolCategory.CheckedOut => tools
                    .Where(t => "O".EqualsIgnoreCase(t.Status) && t.IsOutOfService is false)
                    .OrderBy(t => t.DateOut).ToList(),
                ToolCategory.CheckedOutLate => tools
                    .Where(t => "O".EqualsIgnoreCase(t.Status) && t.DateOut != 0 && t.DueDate < julianToday && t.IsOutOfService is false)
                    .OrderBy(t => t.DateOut).ToList(),
                ToolCategory.MaintenancePastDue => tools
                    .Where(t => t.MaintDue != 0 && t.MaintDue < julianToday && t.Status != "M" && t.IsOutOfService is false)
                    .OrderBy(t => t.MaintDue).ToList(),
                ToolCategory.MaintenanceOut => tools
                    .Where(t => "M".EqualsIgnoreCase(t.Status) && t.IsOutOfService is false)
                    .OrderBy(t => t.DateOut).ToList(),
                ToolCategory.MaintenanceSchedule => tools
                    .Where(t => t.MaintDue != 0 && t.IsOutOfService is false)
                    .OrderBy(t => t.MaintDue).ToList(),
                ToolCategory.OutOfService => tools
                    .Where(t => t.IsOutOfService)
                    .OrderBy(t => t.ToolId).ToList(),
                ToolCategory.ReceiveTools => tools
                    .Where(t => user.EqualsIgnoreCase(t.OutTo) && ("P".EqualsIgnoreCase(t.Status) || "R".EqualsIgnoreCase(t.Status) || t.EditState != EditState.Unmodified))
                    .OrderBy(t => t.ToolId).ToList(),
                _ => tools
                    .FindAll(t => t.IsOutOfService is false)
                    .OrderBy(t => t.ToolId).ToList(),
            };
        }

        /// <summary>
        /// Reads the table straight into the cache without calling CreateDB, so the tables must
        /// already exist. Every edit method calls this last.
        /// </summary>
        public static async Task RefreshToolList()
        {
            _tools = await DatabaseController.GetAllTools();
        }

        /// <summary>
        /// Clearing first leaves the caches null and the tool and job tables gone. The calls after
        /// it then recreate the tables, find them empty, and fetch the lists again through the
        /// DataAccess classes.
        /// </summary>
        public static async Task RefreshDatabase()
        {
            await ClearDatabase();
            await GetToolList();
            await JobController.GetJobList();
            await AssociateByOutToController.GetAssociateByOutToList();
        }

        /// <summary>
        /// Leaves the transaction tables alone; Logout clears those separately.
        /// </summary>
        public static async Task ClearDatabase()
        {
            await DatabaseController.DropToolTable();
            await DatabaseController.DropJobTable();
            _tools = null;
            JobController.ClearCache();
        }

        public static async Task<List<ToolModel>> GetModifiedToolList()
        {
            // Passes true so that deleted tools, which are also pending changes, come back along
            // with added and modified ones.
            var tools = await GetToolList(true);
            return tools.FindAll(t => t.EditState != EditState.Unmodified);
        }

        /// <summary>
        /// EditState is set before serializing, so NewValue records the tool as Added, and OldValue
        /// stays unset. The row is inserted first, so the update inside SaveToolAndTransaction
        /// finds it before the transaction row is inserted.
        /// </summary>
        public static async Task AddTool(ToolModel tool)
        {
            tool.EditState = EditState.Added;

            var serialized = JsonConvert.SerializeObject(tool);
            var transaction = new ToolTransactionModel(tool)
            {
                ActionCode = ActionCode.AddTool,
                NewValue = serialized
            };

            await DatabaseController.AddTools(new List<ToolModel> { tool });
            await DatabaseController.SaveToolAndTransaction(tool, transaction);
            await RefreshToolList();
        }

        public static async Task DeleteTool(ToolModel tool)
        {
            // The snapshot is taken before EditState changes, so OldValue holds the tool as it
            // was.
            var oldValue = JsonConvert.SerializeObject(tool);

            tool.EditState = EditState.Deleted;

            var newValue = JsonConvert.SerializeObject(tool);
            var transaction = new ToolTransactionModel(tool)
            {
                ActionCode = ActionCode.DeleteTool,
                OldValue = oldValue,
                NewValue = newValue
            };

            // The row is kept and only marked Deleted; GetToolList without includeDeleted hides
            // it.
            await DatabaseController.UpdateToolV2(tool);
            await DatabaseController.SaveToolAndTransaction(tool, transaction);
            await RefreshToolList();
        }

        /// <summary>
        /// The previous state comes from oldTool, so the caller must pass a copy made before
        /// editing. Passing the same object gives identical OldValue and NewValue, because
        /// EditState is set before both are serialized.
        /// </summary>
        public static async Task SaveTool(ToolModel tool, ToolModel oldTool)
        {
            tool.EditState = EditState.Modified;

            var oldValue = JsonConvert.SerializeObject(oldTool);
            var newValue = JsonConvert.SerializeObject(tool);
            var transaction = new ToolTransactionModel(tool)
            {
                ActionCode = ActionCode.EditTool,
                OldValue = oldValue,
                NewValue = newValue
            };

            await DatabaseController.UpdateToolV2(tool);
            await DatabaseController.SaveToolAndTransaction(tool, transaction);
            await RefreshToolList();
        }

        public static async Task CheckIn(ToolModel tool, bool isRejected = false)
        {
            // The snapshot and wasForMaint are both read before ResetTool and the Status change
            // overwrite the values they depend on.
            var oldValue = JsonConvert.SerializeObject(tool);

            var wasForMaint = tool.Status == "M";
            ResetTool(tool);

            tool.EditState = EditState.Modified;
            tool.Status = isRejected ? "R" : "I";
            tool.User = AppContext.Current.Account.UserName;
            tool.DateUpdated = DateTime.Now.ToJulian();
            tool.DateIn = DateTime.Now.ToJulian();
            tool.DateOut = 0;
            tool.DueDate = 0;

            // A tool coming back from maintenance gets a new due date. With MaintInterval 90 and
            // no PrintedMaintDue, MaintDue becomes today plus 90 days as a ToJulian value. An
            // interval of 0 leaves MaintDue unchanged.
            if (wasForMaint && tool.MaintInterval != 0)
            {
                var date = tool.PrintedMaintDue ?? DateTime.Today;
                tool.MaintDue = date.AddDays(tool.MaintInterval).ToJulian();
            }

            var newValue = JsonConvert.SerializeObject(tool);
            var transaction = new ToolTransactionModel(tool)
            {
                ActionCode = ActionCode.CheckIn,
                OldValue = oldValue,
                NewValue = newValue,
            };

            await DatabaseController.UpdateToolV2(tool);
            await DatabaseController.SaveToolAndTransaction(tool, transaction);
            await RefreshToolList();
        }

        public static async Task CheckOut(ToolModel tool, string outTo, DateTime? dueDate, string newStatus, Job job)
        {
            var oldValue = JsonConvert.SerializeObject(tool);

            // A job with InternalId below 1 counts as no job, so JobInternalId becomes 0 and JobId
            // and JobName become null. A null job stays null, because the lifted comparison is
            // false.
            if (job?.InternalId < 1)
                job = null;

            tool.EditState = EditState.Modified;
            tool.Status = newStatus;
            tool.DateOut = DateTime.Now.ToJulian();
            tool.DueDate = dueDate.ToJulian();
            tool.OutTo = outTo;
            tool.User = AppContext.Current.Account.UserName;
            tool.DateUpdated = DateTime.Now.ToJulian();
            tool.JobInternalId = job?.InternalId ?? 0;
            tool.JobId = job?.JobId;
            tool.JobName = job?.JobName;

            var newValue = JsonConvert.SerializeObject(tool);
            var transaction = new ToolTransactionModel(tool)
            {
                ActionCode = ActionCode.CheckOut,
                OldValue = oldValue,
                NewValue = newValue,
            };

            await DatabaseController.SaveToolAndTransaction(tool, transaction);
            await RefreshToolList();
        }

        /// <summary>
        /// Clears the rent settings and stamps DateIn with the current UTC time as a ToJulian
        /// value.
        /// </summary>
        private static void ResetTool(ToolModel tool)
        {
            tool.RentFlag = false;
            tool.RentOverride = false;
            tool.RentMonthly = 0;
            tool.RentWeekly = 0;
            tool.RentDaily = 0;
            tool.RentFlatFee = 0;
            tool.DateIn = DateTime.UtcNow.ToJulian();
        }
    }
}
