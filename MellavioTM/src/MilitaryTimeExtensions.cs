using System;

public static class MilitaryTimeExtensions
{
    /// <summary>
    /// Days are dropped. For example, 13:05:09 gives 130509.
    /// </summary>
    public static int ToMilitaryTime(this TimeSpan timeSpan)
    {
        // Military time (contatenated) = hhmmss
        return timeSpan.Hours * 10000 + timeSpan.Minutes * 100 + timeSpan.Seconds;
    }

    /// <summary>
    /// For example, 130509 splits into 13, 05 and 09. Parts above 59 still construct, because
    /// TimeSpan carries the overflow.
    /// </summary>
    public static TimeSpan ToMilitaryTimeSpan(this int value)
    {
        // Militart time = hhmmss, we have to backward to build TimeSpand
        int ss = value % 100;
        value /= 100;
        int mm = value % 100;
        value /= 100;
        int hh = value;

        return new TimeSpan(hh, mm, ss);
    }
}
