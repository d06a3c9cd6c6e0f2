// Part of the Audience Network stand-in: runs an ad's answers on a later frame or after some
// seconds of game time, as a coroutine on the GameObject the ad was registered with, so that
// answers stop when that object is destroyed.
using System;
using System.Collections;
using UnityEngine;

namespace AudienceNetwork
{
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
