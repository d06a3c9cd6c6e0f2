// Stand-in for UnityEngine.Resources: the game's art is not here, so Load gives a new blank
// Texture2D named after the path.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return new Texture2D { name = path };
        }
    }
}
