using System;

/// <summary>
/// Dates as the app shows them.
/// </summary>
public static class TimeHelper
{
    private static readonly string[] WeekNames = { "星期日", "星期一", "星期二", "星期三", "星期四", "星期五", "星期六" };

    /// <summary>
    /// Today's day of the week, e.g. "星期一".
    /// </summary>
    public static string GetWeek()
    {
        return WeekNames[(int)DateTime.Now.DayOfWeek];
    }
}
