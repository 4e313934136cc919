/*
 * Small shared helpers that format and parse dates with the common Constants.MellavioDateFormat
 * pattern, build time-of-day strings, compare and trim strings case-insensitively, and push a
 * ToolsPage for a tool category onto a navigation stack.
 */
using System;
using System.Threading.Tasks;
using Mellavio.TM;
using Xamarin.Forms;

public static class Extensions
{
    public static void Forget(this Task t)
    {
        // This fires and forgets
        // We don't want to await the result, so we purposely don't await
    }

    public static string ToMellavioString(this DateTime? date)
    {
        // A missing date becomes an empty string, not an exception.
        if (date.HasValue)
            return date.Value.ToMellavioString();

        return "";
    }

    public static string ToMellavioString(this DateTime date)
    {
        return date.ToString(Constants.MellavioDateFormat);
    }

    public static string TimeString(this DateTime date)
    {
        // Each part is zero-padded to two digits, so 9:05:07 gives "090507".
        return $"{date.Hour:00}{date.Minute:00}{date.Second:00}";
    }

    public static string Milliseconds(this DateTime date)
    {
        // Counts milliseconds since midnight, so 00:00:01.5 gives "1500".
        return Convert.ToInt32(date.TimeOfDay.TotalMilliseconds).ToString();
    }

    public static DateTime StringToDate(this string dateString)
    {
        // Throws FormatException unless the text matches Constants.MellavioDateFormat exactly.
        return DateTime.ParseExact(dateString, Constants.MellavioDateFormat, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool EqualsIgnoreCase(this string text, string value)
    {
        // Two null strings compare equal here, and null against text gives false.
        return string.Equals(text, value, StringComparison.CurrentCultureIgnoreCase);
    }

    public static async Task NavigateToToolsPage(this ToolCategory category, INavigation Navigation)
    {
        await Navigation.PushAsync(new ToolsPage(category));
    }

    public static string TrimEnd(
        this string input,
        string suffixToRemove,
        StringComparison comparisonType = StringComparison.CurrentCultureIgnoreCase)
    {
        // A null input comes back as null. With the default comparison, "ReportFile" minus "file"
        // gives "Report".
        if (input != null && suffixToRemove != null && input.EndsWith(suffixToRemove, comparisonType))
            return input.Substring(0, input.Length - suffixToRemove.Length);
        return input;
    }
}
