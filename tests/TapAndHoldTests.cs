/*
 * Checks the hold gesture: a touch kept on an empty spot for half a second fires TapAndHoldSystem
 * listeners and makes the Star sprites of Interactive and InventoryItem objects pulse together.
 * Hold repeats a touch once per frame time, so hold length is counted in frames that the harness
 * advances. A release is a Touch with false. The second test waits after each release before it
 * holds again, and it checks that no hold counts while a popup is open until PopUpDone closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Job 19: holding a finger on the screen shows the stars of the interactive objects.</summary>
public class TapAndHoldTests : GameTest
{
    static readonly Vector3 Empty_Spot = new Vector3(12, 6, 0);

    static void Hold(float Seconds)
    {
        // The loop touches once per Frame_Time step until t reaches Seconds, so Hold(Frame_Time)
        // is exactly one frame's touch.
        for (float t = 0; t < Seconds; t += StartScenes.Frame_Time) InventoryTests.Touch(Empty_Spot);
    }

    [Fact]
    public void HoldingHalfASecondPulsesEveryRegisteredStarWhileTheHoldLasts()
    {
        InventoryTests.StartLevel();
        GameObject door = new GameObject("Door");
        door.AddComponent<BoxCollider>();
        door.AddComponent<Interactive>();
        GameObject gun = new GameObject("Gun");
        gun.AddComponent<BoxCollider>();
        gun.AddComponent<InventoryItem>().key = "Gun";
        SpriteRenderer[] stars = { door.transform.Find("Star").GetComponent<SpriteRenderer>(), gun.transform.Find("Star").GetComponent<SpriteRenderer>() };

        // Starting 0.4 s into the hold lets the sampled frames straddle the half-second mark.
        Hold(0.4f);
        List<float> alphas = new List<float>();
        for (int f = 0; f < 36; f++)
        {
            Hold(StartScenes.Frame_Time);
            alphas.Add(stars[0].color.a);
            Assert.Equal(stars[0].color.a, stars[1].color.a);
        }
        // Up from nothing at half a second, down and up again every 0.6 s.
        Assert.True(alphas[2] == 1f && alphas[3] < 0.2f && alphas[11] == 1f && alphas[20] == 0f && alphas[29] == 1f);

        InventoryTests.Touch(Empty_Spot, false);
        Wait(0.7f);
        Assert.Equal(0f, stars[0].color.a);
        Wait(1f);
        Assert.Equal(0f, stars[1].color.a);
    }

    [Fact]
    public void OnlyAHoldOfHalfASecondCountsAndNoneWhileAPopupIsOpen()
    {
        InventoryTests.Popup("TestPopup");
        InventoryTests.StartLevel();
        int holds = 0;
        TapAndHoldSystem.Instance.AddListener(() => holds++);

        Hold(0.4f);
        InventoryTests.Touch(Empty_Spot, false);
        Wait(2.1f);
        // The 0.4 s hold was released before half a second, so it adds nothing to the count.
        Assert.Equal(0, holds);
        Hold(0.6f);
        Assert.Equal(1, holds);
        InventoryTests.Touch(Empty_Spot, false);
        Wait(2.1f);
        Hold(0.6f);
        Assert.Equal(2, holds);
        InventoryTests.Touch(Empty_Spot, false);
        Wait(2.1f);

        ResourcesManager.LoadPopupPrefab("TestPopup");
        GameObject popup = ResourcesManager.LoadPopup("TestPopup");
        Hold(1f);
        InventoryTests.Touch(Empty_Spot, false);
        Assert.Equal(2, holds);
        popup.SendMessage("PopUpDone");
        Hold(0.6f);
        Assert.Equal(3, holds);
    }
}
