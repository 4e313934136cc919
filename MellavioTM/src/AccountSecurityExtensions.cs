/*
 * Ranks security levels for permission checks: Admin passes both tests, Manager passes only
 * IsManager, and User passes neither.
 */
namespace Mellavio.TM
{
    public static class AccountSecurityExtensions
    {
        public static bool IsManager(this SecurityLevel security)
        {
            // Admin counts as a manager, so an admin gets every manager permission.
            return security == SecurityLevel.Manager || security == SecurityLevel.Admin;
        }

        public static bool IsAdmin(this SecurityLevel security)
        {
            return security == SecurityLevel.Admin;
        }
    }
}
