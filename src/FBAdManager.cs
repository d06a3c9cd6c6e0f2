/*
 * Scene-wide singleton that creates banner or interstitial ad prefabs under a configured canvas.
 * It keeps a reference to the latest ad so that ad can be destroyed later. On Android debug builds
 * it first registers a test device with Audience Network.
 */
using UnityEngine;

public class FBAdManager : MonoSingleton<FBAdManager>
{
    [SerializeField]
    private Transform canvas = null;

    [SerializeField]
    private GameObject bannerAdPrefab = null;

    [SerializeField]
    private GameObject interstitialAdPrefab = null;

    /// <summary>
    /// Holds only the most recently created ad, so HideCurrentAd destroys that one.
    /// </summary>
    private GameObject currentAd;

    private static string logClass;

    void Start()
    {
        logClass = this.GetType().Name;

        if (PlatformChecker.IsAndroidPlatform() &&
            Debug.isDebugBuild)
        {
            AddTestDevice();
        }
    }

    private void AddTestDevice()
    {
        string testDeviceId = "YOUR_TEST_DEVICE_ID";
        AudienceNetwork.AdSettings.AddTestDevice(testDeviceId);
        MonoSingleton<Logger>.Instance.Log(logClass, string.Format("Debug Build - Added test device id= {0}", testDeviceId));
    }

    public void DisplayBannerAd()
    {
        CreateAd(bannerAdPrefab);
    }

    public void DisplayInterstitialAd()
    {
        CreateAd(interstitialAdPrefab);
    }

    public void HideCurrentAd()
    {
        if (currentAd != null)
        {
            Destroy(currentAd);
        }
    }

    private void CreateAd(GameObject adPrefab)
    {
        currentAd = Instantiate(adPrefab);
        // Assigning transform.parent keeps the ad's world position instead of moving it to the
        // canvas origin.
        currentAd.transform.parent = canvas;
    }
}
