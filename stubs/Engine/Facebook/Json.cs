// Stand-in for the MiniJSON helper shipped with the Facebook SDK: Serialize hands on to
// Newtonsoft.Json.
using Newtonsoft.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
