/*
 * Logs a user in against the production or development server, stores the returned account in
 * AppContext.Current, then loads the tool and associate lists. Logout clears the account and the
 * local tool and transaction data.
 */
using System;
using System.Threading.Tasks;
using Mellavio.TM.Controllers;
using Mellavio.TM.DataAccess;

namespace Mellavio.TM
{
    public class AuthenticationController : BaseController
    {
        private const string DEBUG_SUFFIX = "+dev";

        public static async Task Authenticate(string username, string password)
        {
            var server = TargetServer.Production;
            // The suffix match ignores case, so "user+DEV" selects Development and sends "user" as
            // the username.
            if(username.EndsWith(DEBUG_SUFFIX, StringComparison.CurrentCultureIgnoreCase))
            {
                server = TargetServer.Development;
                username = username[..^DEBUG_SUFFIX.Length];
            }
            Constants.TargetServer = server;

            var request = new AuthRequest
            {
                Username = username,
                Password = password,
            };
            var account = await LoginDataAccess.Login(request);

            // A null account or a blank token fails here, before AppContext.Current.Account is
            // set.
            if (!IsValidAccount(account))
                throw new Exception("Error authenticating");

            // The lists below load only after the account is stored.
            AppContext.Current.Account = account;
            await ToolController.GetToolList();
            await AssociateByOutToController.GetAssociateByOutToList();
        }

        private static bool IsValidAccount(Account? account)
        {
            return !string.IsNullOrWhiteSpace(account?.Token);
        }

        public static async Task Logout()
        {
            AppContext.Current.Account = null;
            await ToolController.ClearDatabase();
            await DatabaseController.ClearTransactionTable();
            await DatabaseController.ClearTransactionErrorTable();
        }
    }
}
