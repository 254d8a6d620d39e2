/*
 * Thin static wrappers sending text to Unity's Debug log at info, warning and error levels.
 */
using UnityEngine;

internal class Log
{
    #region Methods
    public static void Info(string Text)
    {
        Debug.Log(Text);
    }

    public static void Warning(string Text)
    {
        Debug.LogWarning(Text);
    }

    public static void Error(string Text)
    {
        Debug.LogError(Text);
    }
    #endregion
}
