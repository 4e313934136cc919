/*
 * A substring test that ignores case by default and accepts a null source.
 */
using System;

public static class StringExtensions
{
    public static bool ContainsString(this string source, string toCheck, StringComparison comp = StringComparison.CurrentCultureIgnoreCase)
    {
        // A null source makes the lifted comparison false instead of throwing.
        return source?.IndexOf(toCheck, comp) >= 0;
    }
}
