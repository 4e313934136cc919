/*
 * Enumerations for tool actions, edit tracking, errors, rental terms, security levels, target
 * servers, tool listings and transaction outcomes. An unassigned enum field takes its zero member,
 * such as None, Unmodified, NotApplicable, Admin, Production, Unknown or Processing.
 */
namespace Mellavio.TM
{
    public enum ActionCode
    {
        None,
        CheckIn,
        CheckOut,
        AddTool,
        EditTool,
        DeleteTool
    }

    /// <summary>
    /// Explicit numbers tie each member to a fixed integer, so reordering the members does not
    /// change their values.
    /// </summary>
    public enum EditState {
        Unmodified = 0,
        Added = 1,
        Deleted = 2,
        Modified = 3
    }

    public enum ErrorType
    {
        None,
        TransactionError,
        Error
    }

    public enum RentalTerms
    {
        NotApplicable = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        FlatFee = 4
    }

    public enum SecurityLevel
    {
        /// <summary>
        /// Values are spaced 0, 2 and 5, so casting 1, 3 or 4 gives a SecurityLevel that matches no
        /// named member.
        /// </summary>
        Admin = 0,
        Manager = 2,
        User = 5
    }

    public enum TargetServer
    {
        Production = 0,
        Development = 1
    }

    public enum ToolAction
    {
        Unknown = 0,
        Add = 1,
        Update = 2,
        CheckOut = 3,
        CheckIn = 4,
        Delete = 5
    }

    public enum ToolCategory
    {
        Unknown = 0,
        AllTools = 1,
        CheckedOutLate = 2,
        CheckedOut = 3,
        MaintenancePastDue = 4,
        MaintenanceOut = 5,
        MaintenanceSchedule = 6,
        OutOfService = 7,
        ReceiveTools = 8
    }
    public enum TransactionStatus
    {
        Processing,
        Completed,
        CompletedWithErrors,
        NotCompleted
    }
}
