// Stand-in for the Audience Network SDK's AdSettings and AdSize: test devices are only noted,
// and the one banner size the game asks for.
namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public static class AdSettings
    {
        public static void AddTestDevice(string deviceID)
        {
        }
    }
}
