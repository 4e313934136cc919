/*
 * One-letter tool status codes; as consts, their values are compiled into callers, which must be
 * rebuilt after a change.
 */
namespace Mellavio.TM
{
    public static class ToolStatus
    {
        public const string CheckedIn = "I";
        public const string CheckedOutToAssociate = "O";
        public const string CheckedOutForMaintenance = "M";
        public const string DeliverToAssociate = "P";
        public const string Rejected = "R";
    }
}
