/*
 * Converts between dates and integers made of the years since 1900 times 1000 plus the day of the
 * year. Zero stands for no date.
 */
using System;
using System.Collections.Generic;

public static class JulianExtensions
{
    public static DateTime? ToJulianDate(this int julian)
    {
        if( julian <= 0)
        {
            return null;
        }

        // 124032 gives year 2024 and day 32, so 1 January plus 31 days is 1 February.
        return new DateTime(julian / 1000 + 1900, 1, 1).AddDays(julian % 1000 - 1);
    }

    public static int ToJulian(this DateTime? date)
    {
        if (!date.HasValue)
            return 0;

        return date.GetValueOrDefault().ToJulian();
    }

    public static int ToJulian(this DateTime date)
    {
        return (1000 * (date.Year - 1900)) + date.DayOfYear;
    }
}
