using UnityEngine;

/// <summary>
/// Which kind of player the game runs on, from Application.platform.
/// </summary>
public static class PlatformChecker
{
    public static bool IsAndroidPlatform()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    /// <summary>
    /// Android or iPhone; every other player, the editor included, is not mobile.
    /// </summary>
    public static bool IsMobilePlatform()
    {
        return Application.platform == RuntimePlatform.Android ||
               Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
