// Stand-in for the Audience Network SDK's banner AdView: LoadAd answers AdViewDidLoad on the next
// frame (AdViewDidFailWithError("No fill") when ADS_NO_FILL is set); Show prints the impression
// and raises AdViewWillLogImpression.
using System;

namespace AudienceNetwork
{
    public sealed class AdView : Ad
    {
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;

        public AdView(string placementId, AdSize size) : base(placementId)
        {
        }

        internal override Action DidLoad { get { return AdViewDidLoad; } }
        internal override Action<string> DidFail { get { return AdViewDidFailWithError; } }
        internal override Action WillLogImpression { get { return AdViewWillLogImpression; } }

        /// <summary>Shows the loaded banner at the given height from the top.</summary>
        public bool Show(double y)
        {
            return LogImpression(false);
        }

        /// <summary>True while the view exists and is not disposed.</summary>
        public static implicit operator bool(AdView adView)
        {
            return !ReferenceEquals(adView, null) && !adView.disposed;
        }
    }
}
