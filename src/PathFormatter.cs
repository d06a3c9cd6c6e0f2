using System.IO;
using System.Linq;

/// <summary>
/// Turns a URL's host, path and query into one file name for the image cache.
/// </summary>
public static class PathFormatter
{
    /// <summary>
    /// Characters no file system takes in a name; '/' is among them, so the whole path becomes one
    /// name.
    /// </summary>
    private static readonly char[] illegalChars =
        Path.GetInvalidFileNameChars().Union(new[] { '<', '>', ':', '"', '/', '\\', '|', '?', '*' }).ToArray();

    /// <summary>
    /// Every illegal character becomes '_', e.g. "host.example/1002/picture?type=large" gives
    /// "host.example_1002_picture_type=large".
    /// </summary>
    public static string RemoveIllegalCharsFromUriPath(string uriPath)
    {
        return new string(uriPath.Select(c => illegalChars.Contains(c) || char.IsControl(c) ? '_' : c).ToArray());
    }
}
