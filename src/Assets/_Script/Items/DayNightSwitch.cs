/*
 * Inspector setting naming the scene time, day or night.
 */
using UnityEngine;

internal class DayNightSwitch : MonoBehaviour
{
    public enum SceneTime
    {
        Day,
        Night
    }
    
    public SceneTime EnableJustIn;
}
