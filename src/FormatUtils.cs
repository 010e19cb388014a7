using System.Collections.Generic;

/// <summary>
/// Formats spans of seconds for timers and labels. Negative spans show as zero.
/// </summary>
public class FormatUtils
{
    private const long MINUTE = 60;
    private const long HOUR = 60 * MINUTE;
    private const long DAY = 24 * HOUR;

    private static readonly long[] UNIT_SECONDS = { DAY, HOUR, MINUTE, 1 };
    private static readonly string[] UNIT_SHORT = { "d", "h", "m", "s" };
    private static readonly string[] UNIT_NAME = { "day", "hour", "minute", "second" };

    /// <summary>
    /// Hours, minutes and seconds as a clock: 3725 gives "01:02:05"; days add to the hours.
    /// </summary>
    public static string TimeDigital(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / HOUR, (seconds % HOUR) / MINUTE, seconds % MINUTE);
    }

    /// <summary>
    /// Every unit from the largest non-zero one down to seconds: 3725 gives "1h 2m 5s".
    /// </summary>
    public static string TimeFull(long seconds)
    {
        return TimeConcise(seconds, UNIT_SECONDS.Length);
    }

    /// <summary>
    /// The largest non-zero unit and the ones after it, at most units of them: 3725 at two units
    /// gives "1h 2m".
    /// </summary>
    public static string TimeConcise(long seconds, int units = 2)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        List<string> parts = new List<string>();
        for (int i = 0; i < UNIT_SECONDS.Length && parts.Count < units; i++)
        {
            long amount = seconds / UNIT_SECONDS[i];
            seconds -= amount * UNIT_SECONDS[i];
            // Leading zero units are skipped; the last unit is always shown, so 0 gives "0s".
            if (amount > 0 || parts.Count > 0 || i == UNIT_SECONDS.Length - 1)
            {
                parts.Add(amount + UNIT_SHORT[i]);
            }
        }
        return string.Join(" ", parts.ToArray());
    }

    /// <summary>
    /// The largest non-zero unit only, in words: 3725 gives "1 hour", 200000 gives "2 days".
    /// </summary>
    public static string TimeBallpark(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        int i = 0;
        while (i < UNIT_SECONDS.Length - 1 && seconds < UNIT_SECONDS[i])
        {
            i++;
        }
        long amount = seconds / UNIT_SECONDS[i];
        return amount + " " + UNIT_NAME[i] + (amount == 1 ? string.Empty : "s");
    }
}
