/*
 * Maps enum values to wire strings and display strings by using each enum's integer value as an
 * index into a parallel array. The order of every array therefore has to match its enum. The
 * rental list works in both directions, and the status helper turns out-of-service keys into
 * display text.
 */
using System.Collections.Generic;

namespace Mellavio.TM
{
    public static class EnumExtensions
    {
        /// <summary>
        /// A value's position in this list is cast to RentalTerms, so the entries must follow the
        /// enum's order. Index 0 holds null for the not-applicable case.
        /// </summary>
        private static List<string> rentalValues = new List<string>  { null, "Daily", "Weekly", "Monthly", "Flat Fee" };
        private static string[] rentalPrintedValues = { "Not Applicable", "Daily", "Weekly", "Monthly", "Flat Fee" };

        // must be in the same order as the ActionCode enum values
        private static string[] printedValues = { "", "Check In", "Check Out", "Add Tool", "Update Tool", "Delete Tool" };

        // must be in the same order as the ToolCategory enum values
        private static string[] printedValuesCategory =
        {
            "",
            "In Service Tools",
            "Tools Late",
            "Tools Checked Out",
            "Maintenance Past Due",
            "Tools Out For Maintenance",
            "Tools With Maintenance Schedules",
            "Out of Service",
            "Receive Tools"
        };

        /// <summary>
        /// Returns null for the value at index 0.
        /// </summary>
        public static string GetValue(this RentalTerms term)
        {
            return rentalValues[(int)term];
        }

        /// <summary>
        /// The term argument is ignored; only value matters. For example, "Weekly" gives IndexOf 2,
        /// so the result is (RentalTerms)2. Blank or unknown text gives NotApplicable, and the
        /// match is case-sensitive.
        /// </summary>
        public static RentalTerms GetEnumValue(this RentalTerms term, string value)
        {
            if (string.IsNullOrWhiteSpace(value) || !rentalValues.Contains(value))
                return RentalTerms.NotApplicable;

            return (RentalTerms)rentalValues.IndexOf(value);
        }

        public static string GetPrintedValue(this RentalTerms code)
        {
            return rentalPrintedValues[(int)code];
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the static array.
        /// </summary>
        public static List<string> GetPrintedValues(this RentalTerms code)
        {
            return new List<string>(rentalPrintedValues);
        }

        public static string GetPrintedValue(this ActionCode code)
        {
            return printedValues[(int)code];
        }

        public static string GetPrintedValue(this ToolCategory toolCategory)
        {
            return printedValuesCategory[(int)toolCategory];
        }

        /// <summary>
        /// The switch compares case-sensitively, even though GetItem would not. Any other status,
        /// including null, gives null.
        /// </summary>
        public static string GetPrintedStatus(this string status)
        {
            switch(status)
            {
                case OutOfServiceStatus.Damaged: return OutOfServiceStatus.GetItem(OutOfServiceStatus.Damaged).Text;
                case OutOfServiceStatus.OutOfService: return OutOfServiceStatus.GetItem(OutOfServiceStatus.OutOfService).Text;
                case OutOfServiceStatus.Stolen: return OutOfServiceStatus.GetItem(OutOfServiceStatus.Stolen).Text;
                case OutOfServiceStatus.Lost: return OutOfServiceStatus.GetItem(OutOfServiceStatus.Lost).Text;
                default: return null;
            }
        }
    }
}
