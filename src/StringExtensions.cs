using System.Globalization;

/// <summary>
/// String helpers. They are in the global namespace because their callers import either
/// DorvaDex.Data or Tyrant.Utils or both.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// The string as an int; 0 when it is not a whole number.
    /// </summary>
    public static int ToInt(this string text)
    {
        int value;
        int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        return value;
    }

    /// <summary>
    /// True when every character is a letter or a digit.
    /// </summary>
    public static bool IsAlphaNumeric(this string text)
    {
        foreach (char c in text)
        {
            if (!char.IsLetterOrDigit(c))
            {
                return false;
            }
        }
        return true;
    }
}
