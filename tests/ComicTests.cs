/*
 * Drives the comic player at a level's start and checks what it holds back while it runs.
 * StartComic starts a level, turns the hint icon on so the comic can be seen hiding it, plays the
 * StartOfDressRoom comic with a callback that counts endings in ended, and returns the
 * ComicPlayer's voice source. The first test lets the movie run out. The second pauses and resumes
 * the comic through the pause-menu messages and ends it with the skip button. Both then check that
 * music, monologues and the skip button are back as in play.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 20: the comic player GameController prepares for every level (placeholder movies last a second).</summary>
public class ComicTests : GameTest
{
    int ended;

    AudioSource StartComic()
    {
        InventoryTests.StartLevel();
        HintSystem.Instance.ShowIcon = true;
        ComicPlayer.Instance.Play("StartOfDressRoom", true, null, () => ended++);
        return GameObject.Find("ComicPlayer").GetComponent<AudioSource>();
    }

    static AudioSource Music { get { return SoundSystem.Instance.GetComponent<AudioSource>(); } }

    static void AssertGameSoundAndMonologuesBack()
    {
        Assert.True(Music.isPlaying);
        Assert.False(MonolougeSystem.Instance.IsLock);
        Assert.False(GameObject.Find("SkipButton"));
    }

    [Fact]
    public void AComicPlaysWithItsSoundWhileGameSoundMonologuesAndHintsWaitThenCallsBack()
    {
        AudioSource voice = StartComic();
        MeshRenderer quad = Camera.main.transform.Find("Quad").GetComponent<MeshRenderer>();
        Assert.Equal("StartOfDressRoom", quad.material.mainTexture.name);
        Assert.Equal("StartOfDressRoom", voice.clip.name);
        Assert.True(voice.isPlaying);
        Assert.False(Music.isPlaying);
        Assert.True(MonolougeSystem.Instance.IsLock);
        Assert.False(HintSystem.Instance.ShowIcon);

        Wait(0.9f);
        Assert.Equal(0, ended);
        // At 0.9 s the one-second movie is still running; 0.2 s more (1.1 s in all) ends it and
        // runs the callback once.
        Wait(0.2f);
        Assert.Equal(1, ended);
        Assert.False(quad.gameObject.activeSelf);
        Assert.False(voice.isPlaying);
        AssertGameSoundAndMonologuesBack();
    }

    [Fact]
    public void TheSkipButtonComesAfterFiveSecondsOfComicAndEndsIt()
    {
        AudioSource voice = StartComic();
        Wait(0.2f);
        // What the pause menu broadcasts (here without stopping game time, so the skip delay runs out).
        Messenger.Broadcast(Constants.Game_Paused);
        Assert.False(voice.isPlaying);
        // 0.2 + 4.6 = 4.8 s is short of the five-second skip delay and 5.1 s is past it; the comic
        // has still not ended because its movie has been paused since 0.2 s.
        Wait(4.6f);
        Assert.False(GameObject.Find("SkipButton"));
        Wait(0.3f);
        Assert.Equal(0, ended);
        Messenger.Broadcast(Constants.Game_Played);
        Assert.True(voice.isPlaying);

        // The skip button is there by now, and a tap on it ends the comic at once.
        Assert.True(StartScenes.Tap("SkipButton"));
        Assert.Equal(1, ended);
        AssertGameSoundAndMonologuesBack();
    }
}
