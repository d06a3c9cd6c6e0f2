// Part of the Audience Network stand-in: Ad, what AdView and InterstitialAd share (LoadAd answers
// on the next frame; a disposed ad answers nothing), and the runner of the answers: on a later
// frame or after some seconds of game time, as a coroutine on the GameObject the ad was
// registered with, so that answers stop when that object is destroyed.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
    /// <summary>Stand-in extra: the base of AdView and InterstitialAd.</summary>
    public abstract class Ad : IDisposable
    {
        private GameObject owner;
        private bool loaded;
        internal bool disposed;

        internal Ad(string placementId)
        {
            PlacementId = placementId;
        }

        public string PlacementId { get; private set; }

        internal abstract Action DidLoad { get; }
        internal abstract Action<string> DidFail { get; }
        internal abstract Action WillLogImpression { get; }

        /// <summary>The object whose life the ad's answers are tied to.</summary>
        public void Register(GameObject gameObject)
        {
            owner = gameObject;
        }

        public void LoadAd()
        {
            Later(0f, () =>
            {
                if (AdCallbacks.NoFill())
                {
                    if (DidFail != null)
                    {
                        DidFail("No fill");
                    }
                    return;
                }
                loaded = true;
                if (DidLoad != null)
                {
                    DidLoad();
                }
            });
        }

        /// <summary>A loaded ad prints its impression and raises WillLogImpression; an interstitial is used up.</summary>
        internal bool LogImpression(bool usedUp)
        {
            if (disposed || !loaded)
            {
                return false;
            }
            if (usedUp)
            {
                loaded = false;
            }
            Console.WriteLine("Ad impression: " + PlacementId);
            if (WillLogImpression != null)
            {
                WillLogImpression();
            }
            return true;
        }

        /// <summary>Runs action after the given game time (0: on the next frame) unless the ad is disposed.</summary>
        internal void Later(float seconds, Action action)
        {
            AdCallbacks.Later(owner, seconds, () =>
            {
                if (!disposed)
                {
                    action();
                }
            });
        }

        public void Dispose()
        {
            disposed = true;
            loaded = false;
        }
    }

    internal sealed class AdCallbacks : MonoBehaviour
    {
        private static GameObject sharedHost;

        /// <summary>Runs action after the given game time (0: on the next frame).</summary>
        public static void Later(GameObject owner, float seconds, Action action)
        {
            if (owner == null)
            {
                if (sharedHost == null)
                {
                    sharedHost = new GameObject("Ad Callbacks");
                    DontDestroyOnLoad(sharedHost);
                }
                owner = sharedHost;
            }
            AdCallbacks runner = owner.GetComponent<AdCallbacks>();
            if (runner == null)
            {
                runner = owner.AddComponent<AdCallbacks>();
            }
            runner.StartCoroutine(RunLater(seconds, action));
        }

        private static IEnumerator RunLater(float seconds, Action action)
        {
            if (seconds > 0f)
            {
                yield return new WaitForSeconds(seconds);
            }
            else
            {
                yield return null;
            }
            action();
        }

        /// <summary>The setting ADS_NO_FILL, when set, makes every load fail with "No fill".</summary>
        public static bool NoFill()
        {
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ADS_NO_FILL"));
        }
    }
}
