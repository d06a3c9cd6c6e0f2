// Stand-in for the Audience Network SDK's banner AdView: LoadAd answers AdViewDidLoad on the next
// frame (AdViewDidFailWithError("No fill") when ADS_NO_FILL is set); Show prints the impression
// and raises AdViewWillLogImpression.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public sealed class AdView : IDisposable
    {
        private GameObject owner;
        private bool loaded;
        private bool disposed;

        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;

        public AdView(string placementId, AdSize size)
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
                    if (AdViewDidFailWithError != null)
                    {
                        AdViewDidFailWithError("No fill");
                    }
                    return;
                }
                loaded = true;
                if (AdViewDidLoad != null)
                {
                    AdViewDidLoad();
                }
            });
        }

        /// <summary>Shows the loaded banner at the given height from the top.</summary>
        public bool Show(double y)
        {
            if (disposed || !loaded)
            {
                return false;
            }
            Console.WriteLine("Ad impression: " + PlacementId);
            if (AdViewWillLogImpression != null)
            {
                AdViewWillLogImpression();
            }
            return true;
        }

        public void Dispose()
        {
            disposed = true;
            loaded = false;
        }

        /// <summary>True while the view exists and is not disposed.</summary>
        public static implicit operator bool(AdView adView)
        {
            return !ReferenceEquals(adView, null) && !adView.disposed;
        }
    }
}
