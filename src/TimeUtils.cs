using System;

/// <summary>
/// Formatting of times for display.
/// </summary>
public static class TimeUtils
{
    /// <summary>
    /// The time left on an offer. From hoursDisplayCutoff hours up it shows days and hours
    /// ("2d 05h", or "05h" under a day); below it a clock of hours and minutes ("04:07"), with
    /// seconds when showSeconds is set ("04:07:09"). A negative time shows as zero.
    /// </summary>
    public static string GetFormattedTimeStringForOffers(TimeSpan timeRemaining, int hoursDisplayCutoff, bool showSeconds)
    {
        if (timeRemaining < TimeSpan.Zero)
        {
            timeRemaining = TimeSpan.Zero;
        }

        int totalHours = (int)Math.Floor(timeRemaining.TotalHours);

        if (totalHours >= hoursDisplayCutoff)
        {
            if (timeRemaining.Days > 0)
            {
                return string.Format("{0}d {1:D2}h", timeRemaining.Days, timeRemaining.Hours);
            }
            return string.Format("{0:D2}h", timeRemaining.Hours);
        }

        if (showSeconds)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", totalHours, timeRemaining.Minutes, timeRemaining.Seconds);
        }

        return string.Format("{0:D2}:{1:D2}", totalHours, timeRemaining.Minutes);
    }
}
