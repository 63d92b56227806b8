using System;

public static class TimeUtils
{
    // From hoursDisplayCutoff hours up: "2d 05h" ("05h" under a day); below: "04:07", or "04:07:09" with
    // showSeconds. A negative time shows as zero.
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
