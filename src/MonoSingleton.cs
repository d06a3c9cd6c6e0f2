using UnityEngine;

/// <summary>
/// Base of the game's singletons. Instance is the scene's object of type T; where the scene has
/// none, a new GameObject named after T is made with T added, so helpers such as Logger or
/// CoroutineQueue need no scene entry. The instance is cached and found again once the cached one
/// has been destroyed (a destroyed object compares equal to null).
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }

            return instance;
        }
    }
}
