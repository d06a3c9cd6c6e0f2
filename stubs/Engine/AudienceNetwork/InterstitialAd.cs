// Stand-in for the Audience Network SDK's InterstitialAd: LoadAd answers InterstitialAdDidLoad on
// the next frame (InterstitialAdDidFailWithError("No fill") when ADS_NO_FILL is set); Show prints
// the impression, raises InterstitialAdWillLogImpression, and the ad closes itself
// (interstitialAdDidClose) 3 s of game time later.
using System;

namespace AudienceNetwork
{
    public sealed class InterstitialAd : Ad
    {
        private const float secondsShown = 3f;

        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;

        public InterstitialAd(string placementId) : base(placementId)
        {
        }

        internal override Action DidLoad { get { return InterstitialAdDidLoad; } }
        internal override Action<string> DidFail { get { return InterstitialAdDidFailWithError; } }
        internal override Action WillLogImpression { get { return InterstitialAdWillLogImpression; } }

        public bool Show()
        {
            if (!LogImpression(true))
            {
                return false;
            }
            Later(secondsShown, () =>
            {
                if (interstitialAdDidClose != null)
                {
                    interstitialAdDidClose();
                }
            });
            return true;
        }
    }
}
