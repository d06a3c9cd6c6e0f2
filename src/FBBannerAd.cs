/*
 * Loads one Audience Network banner for the end-of-game placement as soon as the component starts,
 * and shows it at the bottom of the screen once loading succeeds. Failed loads are retried through
 * a delayed coroutine up to maxRetries times, and the count resets on success. Impressions, clicks
 * and final failures are reported through Analytics. OnDestroy and HideBannerAd both cancel any
 * pending retry and dispose the view. Off Android nothing is created or loaded.
 */
using System.Collections;
using AudienceNetwork;
using AudienceNetwork.Utility;
using UnityEngine;

public class FBBannerAd : MonoBehaviour
{
#pragma warning disable 0414
    private AdView bannerAdView;
    private Coroutine coroutine;
    /// <summary>
    /// Set by the load callback and cleared by ShowBanner, so each successful load allows one show.
    /// </summary>
    private bool isLoaded = false;
    private bool isRetrying = false;
    /// <summary>
    /// With 3, the banner makes at most four load attempts: the first one, plus one retry after
    /// each of the first three failures. A fourth failure is reported as banner_ad_failed instead.
    /// </summary>
    private const int maxRetries = 3;
    private int currentRetryCount = 0;
    private float loadRetryDelay = 3f; // time in seconds to retry the ad load
    private static string logClass;
#pragma warning restore 0414

    void Start()
    {
        logClass = this.GetType().Name;

        InitBanner();
    }

    private void OnDestroy()
    {
        CancelRetryLoadBanner();

        if (bannerAdView)
        {
            bannerAdView.Dispose();
        }
    }

    /// <summary>
    /// Does the same teardown as OnDestroy but leaves the GameObject alive; a pending retry is
    /// cancelled and counted as a failure before the view is disposed.
    /// </summary>
    public void HideBannerAd()
    {
        CancelRetryLoadBanner();

        if (bannerAdView)
        {
            bannerAdView.Dispose();
        }
    }

    private void InitBanner()
    {
        string methodLogClass = logClass + "_InitBanner";
        if (!PlatformChecker.IsAndroidPlatform())
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Platform not Android. Not loading Banner Ad.");
            return;
        }

        bannerAdView = new AdView(GFConstants.AudienceNetworkAds.endofgame_banner_ad_placement_id, AdSize.BANNER_HEIGHT_50);
        bannerAdView.Register(gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        bannerAdView.AdViewDidLoad = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Banner ad view loaded.");
            this.isLoaded = true;
            // Clearing the count after a success gives a later failure the full retry budget
            // again.
            this.currentRetryCount = 0;
            // The banner is shown the moment it loads, with no separate trigger.
            ShowBanner();
        });
        bannerAdView.AdViewDidFailWithError = (delegate (string error)
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Banner ad failed to load with error: " + error);
            // The count is raised inside the coroutine, not here, so this compares against retries
            // already started.
            if (currentRetryCount < maxRetries)
            {
                coroutine =
                    StartCoroutine(RetryLoadBanner(loadRetryDelay));
            }
            else
            {
                // Here currentRetryCount equals maxRetries, so the message reports 3.
                MonoSingleton<Logger>.Instance.LogWarning(methodLogClass, string.Format("Max retries limit of {0} hit. Failed to load ad.", currentRetryCount));
                Analytics.TrackBannerAdFailed(bannerAdView.PlacementId);
            }
        });
        bannerAdView.AdViewWillLogImpression = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Ad view logged impression.");
            Analytics.TrackBannerAdDisplayed(bannerAdView.PlacementId);
        });
        bannerAdView.AdViewDidClick = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Ad view clicked.");
            Analytics.TrackBannerAdTapped(bannerAdView.PlacementId);
        });

        // Initiate a request to load an ad.
        LoadBanner();
    }

    private void LoadBanner()
    {
        string methodLogClass = logClass + "_LoadBanner";
        if (!PlatformChecker.IsAndroidPlatform())
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Platform not Android. Not loading Banner Ad.");
            return;
        }

        MonoSingleton<Logger>.Instance.Log(methodLogClass, "Loading Ad.");
        // The ad is initially hidden. Calling LoadAd will cause the ad to preload. When the ad is ready to be viewed, AdViewDidLoad will be called.
        bannerAdView.LoadAd();
    }

    public void ShowBanner()
    {
        string methodLogClass = logClass + "_ShowBanner";
        MonoSingleton<Logger>.Instance.Log(methodLogClass, "triggered");
        // The y offset AdUtility.height() - 50 puts the 50-high banner flush with the bottom edge.
        if (isLoaded)
        {
            // The ad can be shown at any time after AdViewDidLoad has been called.
            bannerAdView.Show(AdUtility.height() - 50d); // 50 is banner height. if changing size, update with new height.
            // With the flag cleared, a second call before the next load only logs a warning.
            isLoaded = false;
        }
        else
        {
            MonoSingleton<Logger>.Instance.LogWarning(methodLogClass, "Ad not loaded yet.");
        }
    }

    /// <summary>
    /// Acts only while a retry is waiting. Stopping it means the reload never happens, so that is
    /// reported as a banner failure.
    /// </summary>
    private void CancelRetryLoadBanner()
    {
        if (coroutine != null)
        {
            string methodLogClass = logClass + "_CancelRetryLoadBanner";
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Canceling Ad Load Retry");
            Analytics.TrackBannerAdFailed(bannerAdView.PlacementId);
            StopCoroutine(coroutine);
            coroutine = null;
            isRetrying = false;
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so with loadRetryDelay 3 the reload starts about three
    /// scaled seconds after the failure.
    /// </summary>
    private IEnumerator RetryLoadBanner(float waitDelay)
    {
        string methodLogClass = logClass + "_RetryLoadBanner";
        currentRetryCount++;
        MonoSingleton<Logger>.Instance.Log(methodLogClass, string.Format("Retry Count = {0} - Retrying Ad Load in {1} seconds", currentRetryCount, waitDelay));
        isRetrying = true;
        yield return new WaitForSeconds(waitDelay);
        isRetrying = false;
        // This retry is over, so there is nothing left to cancel.
        coroutine = null;
        LoadBanner();
    }
}
