using UnityEngine;

/// <summary>
/// Basic implementation of singleton style of a class that you want to have one instance of it
/// </summary>
/// <typeparam name="T"></typeparam>
class MonoBehaviourSingleton<T> : MonoBehaviourBase where T : MonoBehaviourBase
{
    private static T instance;
    public static T Instance
    {
        get
        {
            // A new GameObject is created when nothing is cached or the cached one was destroyed.
            // Existing scene objects are never searched.
            if (instance == null)
            {
                GameObject gameObject = new GameObject(typeof(T).Name);
                instance = gameObject.AddComponent(typeof(T)) as T;
            }
            return instance;
        }
    }
}
