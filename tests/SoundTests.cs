/*
 * Exercises SoundSystem inside the crawl space level: music that starts a while after the load,
 * SFX players added to a target object and removed later, dialog clips, the Pause and Play pair,
 * and the two allow flags. The Source helper finds an AudioSource by the name of its clip, so a
 * null result means that source has been removed from the object.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 9: the sound system in a level: music on LevelStarted, SFX players, dialog audio, pause and the allow flags.</summary>
public class SoundTests : GameTest
{
    /// <summary>
    /// Returns the first source whose clip has this name, or null when none matches; the name is
    /// the last part of a path such as Cage/Seeds.
    /// </summary>
    private static AudioSource Source(GameObject Holder, string Clip)
    {
        foreach (AudioSource source in Holder.GetComponents<AudioSource>())
        {
            if (source.clip != null && source.clip.name == Clip) return source;
        }
        return null;
    }

    [Fact]
    public void LevelMusicLoopsFromLevelStarted()
    {
        StartTests.RegisterCrawlSpace();
        SceneLoader.LoadLevel("SceneCrawlSpace");
        // Without the fixed 2.5 second wait, the music can be seen before it starts: at 1 second
        // it is set to loop but silent, and by 2.5 seconds it plays.
        Wait(1f);
        AudioSource music = Source(SoundSystem.Instance.gameObject, "SceneCrawlSpace");
        Assert.True(music.loop);
        Assert.False(music.isPlaying);
        Wait(1.5f);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void SfxPlaysOnItsObjectAndItsPlayerGoesWhenDoneOrAfterItsLoopTime()
    {
        StartTests.LoadCrawlSpace();
        GameObject player = Identity.GetObject("Player");
        // Two players go on the same object, one found by name and one by transform with a 2.5
        // second loop time; Seeds is expected gone by 1.2 seconds, Elevator gone by 2.6, and then
        // no SFXPlayer remains.
        SoundSystem.Instance.PlaySFX("Player", "Cage/Seeds");
        SoundSystem.Instance.PlaySFX(player.transform, "Elevator/Elevator", 2.5f);
        Assert.True(Source(player, "Seeds").isPlaying);
        Assert.Equal(2, player.GetComponents<SFXPlayer>().Length);

        Wait(1.2f);
        Assert.Null(Source(player, "Seeds"));
        Assert.True(Source(player, "Elevator").isPlaying);
        Wait(1.4f);
        Assert.Null(Source(player, "Elevator"));
        Assert.Empty(player.GetComponents<SFXPlayer>());
    }

    [Fact]
    public void PauseAndPlayPauseAndResumeMusicDialogAndPlayers()
    {
        StartTests.LoadCrawlSpace();
        SoundSystem sound = SoundSystem.Instance;
        sound.PlayDialog(3);
        sound.PlaySFX("Player", "Elevator/Elevator", 5f);
        AudioSource[] all = { Source(sound.gameObject, "SceneCrawlSpace"), Source(sound.gameObject, "3"), Source(Identity.GetObject("Player"), "Elevator") };

        // Pause is checked after a short wait, but Play is checked with no wait, so resuming is
        // expected within the call itself.
        sound.Pause();
        Wait(0.1f);
        Assert.All(all, source => Assert.False(source.isPlaying));
        sound.Play();
        Assert.All(all, source => Assert.True(source.isPlaying));
    }

    [Fact]
    public void EachFlagStopsWhatItGovernsAndSoundOffAtLevelStartKeepsTheLevelQuiet()
    {
        StartTests.LoadCrawlSpace();
        SoundSystem sound = SoundSystem.Instance;
        sound.PlayDialog(3);
        AudioSource dialog = Source(sound.gameObject, "3");
        // Turning dialogs off stops the current dialog, and a later PlayDialog leaves clip 3 in
        // place while the music keeps playing; only PlaySoundAllow stops the music and blocks new
        // SFX players.
        sound.PlayDialogAllow = false;
        Assert.False(dialog.isPlaying);
        sound.PlayDialog(4);
        Assert.Equal("3", dialog.clip.name);
        Assert.True(Source(sound.gameObject, "SceneCrawlSpace").isPlaying);

        sound.PlaySoundAllow = false;
        Assert.False(Source(sound.gameObject, "SceneCrawlSpace").isPlaying);
        sound.PlaySFX("Player", "Cage/Seeds");
        Assert.Empty(Identity.GetObject("Player").GetComponents<SFXPlayer>());

        // SceneMainHall gives the leaking device's SoundPlayer a clip; with sound off it stays silent.
        StartTests.LoadCrawlSpace(() => StartScenes.Named("LeakingDevice", Vector3.zero).AddComponent<SoundPlayer>());
        // The level is loaded again with sound still off, so none of SoundSystem's sources plays;
        // setting the device's clip then keeps only the file name and adds no AudioSource.
        Assert.All(SoundSystem.Instance.gameObject.GetComponents<AudioSource>(), source => Assert.False(source.isPlaying));
        SoundPlayer leak = Identity.GetObject<SoundPlayer>("LeakingDevice");
        leak.Clip = "MainHall_Night/rikhtaneAbbaFeshar";
        Assert.Equal("rikhtaneAbbaFeshar", leak.Clip);
        Assert.Empty(leak.gameObject.GetComponents<AudioSource>());

        // Dialogs keep to their own flag, and effects play once sound is on again.
        sound = SoundSystem.Instance;
        sound.PlayDialogAllow = true;
        sound.PlayDialog(3);
        Assert.True(Source(sound.gameObject, "3").isPlaying);
        // Turning sound back on lets an SFX player be added and play at once.
        sound.PlaySoundAllow = true;
        sound.PlaySFX("Player", "Cage/Seeds");
        Assert.True(Source(Identity.GetObject("Player"), "Seeds").isPlaying);
    }
}
