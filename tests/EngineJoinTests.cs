using UnityEngine;
using Xunit;

/// <summary>The game's base classes on the engine stand-in: the Identity registry, delayed calls.</summary>
public class EngineJoinTests : GameTest
{
    [Fact]
    public void IdentityFindsRegisteredAndInactiveObjectsUntilCleared()
    {
        UnityHost.RegisterScene("Test", () =>
        {
            Transform shown = StartScenes.Named("Shown", Vector3.zero).transform;
            StartScenes.Named("Hidden", Vector3.zero, shown).SetActive(false);
        });
        UnityHost.LoadScene("Test");

        Assert.Equal("Shown", Identity.GetObject("Shown").name);
        Assert.Null(Identity.GetObject("Hidden"));
        Assert.Equal("Hidden", Identity.GetObject("Hidden", true).name);
        Identity.ClearObjects();
        Assert.Null(Identity.GetObject("Shown"));
    }

    [Fact]
    public void DelayedCallRunsAfterItsGameTime()
    {
        UnityHost.RegisterScene("Test", () => { });
        UnityHost.LoadScene("Test");
        bool called = false;
        new GameObject("Caller").AddComponent<MonoBehaviourBase>().DelayedCall(1f, () => called = true);

        Wait(0.9f);
        Assert.False(called);
        Wait(0.2f);
        Assert.True(called);
    }
}
