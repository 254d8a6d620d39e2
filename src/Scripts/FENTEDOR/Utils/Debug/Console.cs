/*
 * A singleton whose development-only entry points all forward to LogCallback, which has an empty
 * body here.
 */
using System;
using System.Diagnostics;
using UnityEngine;


internal class Console : MonoBehaviourSingleton<Console>
{
    private void LogCallback(string Condition, string StackTrace, LogType Type)
    {
    }

    /// <summary>
    /// Calls to these methods are compiled out unless DEV_BUILD is defined where they are called.
    /// </summary>
    [Conditional(Development.DEVELOPMENT_BUILD)]
    public void AddInfo(string Text)
    {
        LogCallback(Text, string.Empty, LogType.Log);
    }

    [Conditional(Development.DEVELOPMENT_BUILD)]
    public void AddWarning(string Text)
    {
        LogCallback(Text, string.Empty, LogType.Warning);
    }

    [Conditional(Development.DEVELOPMENT_BUILD)]
    public void AddError(string Text)
    {
        LogCallback(Text, string.Empty, LogType.Error);
    }
}
