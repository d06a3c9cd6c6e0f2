using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Text helpers for what the player types and what the server answers.
/// </summary>
public static class StringUtil
{
    /// <summary>
    /// Drops every character above 127, e.g. "héllo" gives "hllo".
    /// </summary>
    public static string RemoveNonASCIIChars(string str)
    {
        return Regex.Replace(str, @"[^\u0000-\u007F]", string.Empty);
    }

    public static bool IsASCII(string str)
    {
        return str.All(c => c <= 127);
    }

    /// <summary>
    /// Upper-cases only the first letter, e.g. "yes" gives "Yes"; an empty string stays empty.
    /// </summary>
    public static string FirstLetterToUpper(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }

        return char.ToUpper(str[0]) + str.Substring(1);
    }
}
