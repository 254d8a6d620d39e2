using UnityEngine;

/// <summary>
/// Basic implementation of instance style of a class that you want to have one instance of it
/// </summary>
/// <typeparam name="T"></typeparam>
class MonoBehaviourInstance<T> : MonoBehaviourBase where T : MonoBehaviourBase
{
    private static T instance;
    public static T Instance
    {
        get
        {
            // An existing scene object is looked up lazily, and the result is null when none
            // exists. Unity's null check also sees destroyed objects, so a new lookup follows a
            // scene change.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }
            return instance;
        }
    }
}
