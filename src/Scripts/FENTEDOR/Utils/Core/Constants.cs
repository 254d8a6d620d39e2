/*
 * Shared string keys and timings: scene names, object names for Identity lookups, Messenger event
 * names and fixed update intervals.
 */
using System;
using UnityEngine;

public static class Constants
{
    #region Scene Names
    /// <summary>
    /// Static rather than const, so it can be reassigned at runtime. It starts as the dressing room
    /// scene.
    /// </summary>
    public static string First_Level = Constants.Scene_Dressing_Room;
    public const string Scene_Splash = "Splash";
    public const string Scene_Credits = "Credits";
    public const string Scene_Loading = "Loading";
    public const string Scene_Main_Menu = "MainMenu";
    public const string Scene_Dressing_Room = "SceneDressingRoom";
    public const string Scene_Main_Hall = "SceneMainHall";
    public const string Scene_Cage = "SceneCage";
    public const string Scene_Roof = "SceneRoof";
    public const string Scene_House = "SceneHouse";
    public const string Scene_Elevator = "SceneElevator";
    public const string Scene_Parking = "SceneParking";
    public const string Scene_Crawl_Space = "SceneCrawlSpace";
    #endregion

    #region Identities
    public const string Project_Name = "Bakhtak City";
    /// <summary>
    /// PlayerMovement looks up its waypoint parent and marker by these names.
    /// </summary>
    public const string Waypoints_Name = "Waypoints";
    public const string Waypoint_Marker_Name = "Marker";
    #endregion

    #region Broadcasting Identities
    /// <summary>
    /// Messenger keys: broadcasters and listeners must pass the same string.
    /// </summary>
    public const string Level_Started = "LevelStarted";
    public const string Game_Paused = "GamePaused";
    public const string Game_Played = "GamePlayed";
    /// <summary>
    /// PlayerMovement broadcasts this 0.1 s after arriving.
    /// </summary>
    public const string Player_Stopped = "PlayerStopped";
    public const string Popup_Activated = "PopupActivated";
    public const string Popup_Done = "PopupDone";
    public const string Popup_Fail = "PopupFail";
    /// <summary>
    /// PlayerMovement rebuilds its waypoint chain on this event.
    /// </summary>
    public const string Waypoint_Changed = "WaypointChanged";
    #endregion

    #region Flags
    /// <summary>
    /// 0.05 s, that is 20 updates per second.
    /// </summary>
    public const float Fixed_Time_AI_Update = 0.05f;
    public const float Fixed_Time_Update = 0.05f;
    #endregion
}
