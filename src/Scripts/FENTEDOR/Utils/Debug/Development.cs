/*
 * Development helpers. DEVELOPMENT_BUILD names the DEV_BUILD symbol that gates Conditional
 * methods.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public static class Development
{
    #region Fields
    public const string DEVELOPMENT_BUILD = "DEV_BUILD";
    #endregion

    #region Methods
    [Conditional(DEVELOPMENT_BUILD)]
    public static void Assert(bool Flag, string Text = "")
    {
        // On failure, the message is logged when given, then the editor is paused.
        if(!Flag)
        {
            if (!string.IsNullOrEmpty(Text))
            {
                Log.Error("ASSERTION FAILED : " + Text);
            }

            UnityEngine.Debug.Break();
        }
    }

    public static void SafeCall(Action Function)
    {
        // Exceptions propagate to the caller.
        Function();
    }
    #endregion
}
