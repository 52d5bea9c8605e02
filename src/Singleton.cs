/*
 * Gives global access to one T in the scene. The first Instance read finds and caches it; if none
 * exists, it logs an error and returns null. DestroyObject drops the cache so the next read
 * searches again.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.LogError("An instance of " + typeof(T) +
                       " is needed in the scene, but there is none.");
                }
            }

            return instance;
        }
    }

    public static void DestroyObject()
    {
        instance = null;
    }
}
