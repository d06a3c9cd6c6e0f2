// Stand-in for the Audience Network SDK's InterstitialAd: LoadAd answers InterstitialAdDidLoad on
// the next frame (InterstitialAdDidFailWithError("No fill") when ADS_NO_FILL is set); Show prints
// the impression, raises InterstitialAdWillLogImpression, and the ad closes itself
// (interstitialAdDidClose) 3 s of game time later.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public sealed class InterstitialAd : IDisposable
    {
        private const float secondsShown = 3f;

        private GameObject owner;
        private bool loaded;
        private bool disposed;

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;

        public InterstitialAd(string placementId)
        {
            PlacementId = placementId;
        }

        public string PlacementId { get; private set; }

        /// <summary>The object whose life the ad's answers are tied to.</summary>
        public void Register(GameObject gameObject)
        {
            owner = gameObject;
        }

        public void LoadAd()
        {
            AdCallbacks.Later(owner, 0f, () =>
            {
                if (disposed)
                {
                    return;
                }
                if (AdCallbacks.NoFill())
                {
                    if (InterstitialAdDidFailWithError != null)
                    {
                        InterstitialAdDidFailWithError("No fill");
                    }
                    return;
                }
                loaded = true;
                if (InterstitialAdDidLoad != null)
                {
                    InterstitialAdDidLoad();
                }
            });
        }

        public bool Show()
        {
            if (disposed || !loaded)
            {
                return false;
            }
            loaded = false;
            Console.WriteLine("Ad impression: " + PlacementId);
            if (InterstitialAdWillLogImpression != null)
            {
                InterstitialAdWillLogImpression();
            }
            AdCallbacks.Later(owner, secondsShown, () =>
            {
                if (!disposed && interstitialAdDidClose != null)
                {
                    interstitialAdDidClose();
                }
            });
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            loaded = false;
        }
    }
}
