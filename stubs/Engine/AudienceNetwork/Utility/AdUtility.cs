// Stand-in for the Audience Network SDK's AdUtility: screen measures in the units the ad views
// are placed with.
using UnityEngine;

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        public static double height()
        {
            return Screen.height;
        }
    }
}
