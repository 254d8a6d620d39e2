/*
 * Checks the two PlayerPrefs saves: game data that a level writes when the next level loads, and
 * settings data that carries the sound flags and the last level into a fresh run. Each test reads
 * the raw saved string right after the triggering call, then waits for the load and checks the
 * restored objects.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 8: the saves kept in PlayerPrefs as "key%value%..." strings: scene state across levels, settings across runs.</summary>
public class SaveTests : GameTest
{
    [Fact]
    public void LeavingALevelSavesItsInventoryAndFlagsAndTheNextLevelPutsThemBack()
    {
        StartTests.LoadCrawlSpace();
        Inventory.Instance.AddItem("Screwdriver", "TinCan", string.Empty, "InvScrewdriver");
        // Reloading the same level triggers the save; item fields are stored under indexed keys,
        // and the empty popup name shows as two adjacent separators.
        SceneLoader.LoadLevel("SceneCrawlSpace");
        Assert.Contains("%Key0%Screwdriver%CombineItemID0%TinCan%CombinePopup0%%MonologeCode0%InvScrewdriver%",
            PlayerPrefs.GetString("SaveSystemGameDataPart1"));
        Wait(2.5f);

        InventoryItem item = Assert.Single(Inventory.Instance.Items);
        Assert.Equal(new[] { "Screwdriver", "TinCan", "", "InvScrewdriver" },
            new[] { item.key, item.combinableItemKey, item.combinePopupName, item.monologeCode });
        Assert.True(Inventory.Instance.AutoOpen);
        Assert.True(GameSaveSystem.Instance.GetBool("CrawlSpaceFirstTimePassed"));

        Inventory.Instance.DeleteItem("Screwdriver");
        SceneLoader.LoadLevel("SceneCrawlSpace");
        // Once the only item is deleted, the next save holds no Key0 entry, so the next level
        // starts with an empty inventory.
        Assert.DoesNotContain("Key0", PlayerPrefs.GetString("SaveSystemGameDataPart1"));
        Wait(2.5f);
        Assert.Empty(Inventory.Instance.Items);
    }

    [Fact]
    public void SettingsKeepTheSoundFlagsAndTheLastLevelForTheNextRun()
    {
        UnityHost.LoadScene("MainMenu");
        Wait(0.1f);
        StartScenes.Tap("DialogButton");
        Assert.Equal("PlaySound%False%PlayDialog%True", PlayerPrefs.GetString("SaveSystemSettingsDataPart1")); // At once, for a quit from the menu
        StartTests.LoadCrawlSpace();
        Assert.Equal("PlaySound%False%PlayDialog%True%SceneName%SceneCrawlSpace", PlayerPrefs.GetString("SaveSystemSettingsDataPart1"));

        // Reset and Register rebuild the host as if for a new run, so the flags can only come back
        // from PlayerPrefs.
        UnityHost.Reset();
        StartScenes.Register();
        UnityHost.LoadScene("Splash");
        Wait(0.05f);
        Assert.False(SoundSystem.Instance.PlaySoundAllow);
        Assert.True(SoundSystem.Instance.PlayDialogAllow);
        Assert.Equal("SceneCrawlSpace", SettingsSaveSystem.Instance.LevelName);
    }
}
