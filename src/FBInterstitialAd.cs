/*
 * Loads a full-screen Audience Network interstitial for the in-game question placement when the
 * component starts, and shows it as soon as it has loaded. Load failures are retried on a delayed
 * coroutine up to maxRetries times, as in the banner component, and a success resets the count.
 * Impressions, clicks, closes and final failures go to Analytics. Closing the ad destroys this
 * GameObject, and OnDestroy then cancels any pending retry and disposes the ad.
 */
using System.Collections;
using AudienceNetwork;
using UnityEngine;

public class FBInterstitialAd : MonoBehaviour
{
#pragma warning disable 0414
    private InterstitialAd interstitialAd;
    private Coroutine coroutine;
    /// <summary>
    /// Set by the load callback and cleared once the ad is shown, so one load is shown at most
    /// once.
    /// </summary>
    private bool isLoaded = false;
    private bool isRetrying = false;
    /// <summary>
    /// Allows at most four load attempts: the first plus three delayed retries. The fourth failure
    /// is reported as interstitial_ad_failed instead of being retried.
    /// </summary>
    private const int maxRetries = 3;
    private int currentRetryCount = 0;
    private float loadRetryDelay = 3f; // time in seconds to retry the ad load
    private static string logClass;
#pragma warning restore 0414

    void Start()
    {
        logClass = this.GetType().Name;

        InitInterstitial();
    }

    /// <summary>
    /// Runs both when the scene tears down and after the close callback destroys the GameObject.
    /// </summary>
    private void OnDestroy()
    {
        string methodLogClass = logClass + "_OnDestroy";
        MonoSingleton<Logger>.Instance.Log(methodLogClass, "Destroying interstitialAd");
        CancelRetryLoadInterstitial();

        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
    }

    private void InitInterstitial()
    {
        string methodLogClass = logClass + "_InitInterstital";
        if (!PlatformChecker.IsAndroidPlatform())
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Platform not Android. Not loading Interstital Ad.");
            return;
        }

        interstitialAd = new InterstitialAd(GFConstants.AudienceNetworkAds.ingamequestion_interstitial_ad_placement_id);
        interstitialAd.Register(gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        interstitialAd.InterstitialAdDidLoad = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Interstitial ad loaded.");
            this.isLoaded = true;
            // Resetting here gives a later failure on this instance the full retry budget again.
            this.currentRetryCount = 0;
            // No separate trigger is needed; the ad appears the moment it loads.
            ShowInterstitial();
        });
        interstitialAd.InterstitialAdDidFailWithError = (delegate (string error)
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Interstitial ad failed to load with error: " + error);
            // The coroutine raises currentRetryCount, so this compares against the number of
            // retries already started.
            if (currentRetryCount < maxRetries)
            {
                coroutine =
                    StartCoroutine(RetryLoadInterstitial(loadRetryDelay));
            }
            else
            {
                MonoSingleton<Logger>.Instance.LogWarning(methodLogClass, string.Format("Max retries limit of {0} hit. Not trying to load ad.", currentRetryCount));
                Analytics.TrackInterstitialAdFailed(interstitialAd.PlacementId);
            }
        });
        interstitialAd.InterstitialAdWillLogImpression = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Interstitial ad logged impression.");
            Analytics.TrackInterstitialAdDisplayed(interstitialAd.PlacementId);
        });
        interstitialAd.InterstitialAdDidClick = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Interstitial ad clicked.");
            Analytics.TrackInterstitialAdTapped(interstitialAd.PlacementId);
        });
        interstitialAd.interstitialAdDidClose = (delegate ()
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Interstitial ad closed.");
            Analytics.TrackInterstitialAdClosed(interstitialAd.PlacementId);
            // Ends this component's lifetime; OnDestroy then disposes the ad object.
            Destroy(gameObject);
        });

        // Initiate a request to load an ad.
        LoadInterstitial();
    }

    private void LoadInterstitial()
    {
        string methodLogClass = logClass + "_LoadInterstitial";
        if (!PlatformChecker.IsAndroidPlatform())
        {
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Platform not Android. Not loading Interstital Ad.");
            return;
        }

        MonoSingleton<Logger>.Instance.Log(methodLogClass, "Loading Ad.");
        // Calling LoadAd will cause the ad to preload. When the ad is ready to be viewed, InterstitialAdDidLoad will be called.
        interstitialAd.LoadAd();
    }

    private void ShowInterstitial()
    {
        string methodLogClass = logClass + "_ShowInterstitial";
        MonoSingleton<Logger>.Instance.Log(methodLogClass, "triggered");
        if (isLoaded)
        {
            // The ad can be shown at any time after InterstitialAdDidLoad has been called.
            interstitialAd.Show();
            isLoaded = false;
        }
        else
        {
            MonoSingleton<Logger>.Instance.LogWarning(methodLogClass, "Ad not loaded yet.");
        }
    }

    /// <summary>
    /// A stopped retry means the ad will never load, so it is recorded as a failure. With no
    /// pending coroutine, nothing is logged or tracked.
    /// </summary>
    private void CancelRetryLoadInterstitial()
    {
        if (coroutine != null)
        {
            string methodLogClass = logClass + "_CancelRetryLoadInterstitial";
            MonoSingleton<Logger>.Instance.Log(methodLogClass, "Canceling Ad Load Retry");
            Analytics.TrackInterstitialAdFailed(interstitialAd.PlacementId);
            StopCoroutine(coroutine);
            coroutine = null;
            isRetrying = false;
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so the 3-second default delay stretches or shrinks with
    /// Time.timeScale before LoadInterstitial runs again.
    /// </summary>
    private IEnumerator RetryLoadInterstitial(float waitDelay)
    {
        string methodLogClass = logClass + "_RetryLoadInterstitial";
        currentRetryCount++;
        MonoSingleton<Logger>.Instance.Log(methodLogClass, string.Format("Retry Count = {0} - Retrying Ad Load in {1} seconds", currentRetryCount, waitDelay));
        isRetrying = true;
        yield return new WaitForSeconds(waitDelay);
        isRetrying = false;
        // This retry is over, so there is nothing left to cancel.
        coroutine = null;
        LoadInterstitial();
    }
}
