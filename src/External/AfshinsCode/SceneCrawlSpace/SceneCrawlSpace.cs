/*
 * Runs the crawl-space level. Initialize switches the player to the crawling animation set at
 * speed 5 and reads two saved flags. It places the player at waypoint 5 facing left when arriving
 * from the elevator, which is the default, or at waypoint 1 facing right otherwise. Each exit
 * saves which side was taken, then fades out and loads the next scene. The "Dino" monologue
 * appears only on a first visit. FastMoveHandler jumps between the two ends only on later visits.
 */
using UnityEngine;

[RequireComponent(typeof(DarknessLights))]
internal class SceneCrawlSpace : SceneScript
{
	private const string FromElevator_Key = "FromElevator";
	
	private const string FirstTimePassed_Key = "CrawlSpaceFirstTimePassed";
	
	private bool firstTimePassed;
	
	/// <summary>
	/// Tracks which end the player is treated as being at; FastMoveHandler flips it after each
	/// jump.
	/// </summary>
	private bool fromElevator = true;

	private void ToElevatorHandler()
	{
		GameSaveSystem.Instance.SetBool(FromElevator_Key, true);
		LoadLevel(Constants.Scene_Elevator);
	}

	private void ToDressingRoomHandler()
	{
		// Saving false makes the next visit start at waypoint 1 facing right.
		GameSaveSystem.Instance.SetBool(FromElevator_Key, false);
		LoadLevel(Constants.Scene_Dressing_Room);
	}

	private void LoadLevel(string LevelName)
	{
		MonoBehaviourInstance<CameraController>.Instance.FadeOut(0.5f).Complete(delegate
		{
			SceneLoader.LoadLevel(LevelName);
		});
	}

	public override void LevelStarted()
	{
		if (!firstTimePassed)
		{
			MonoBehaviourSingleton<MonolougeSystem>.Instance.Show("Dino");
		}
	}

	private void FastMoveHandler()
	{
		if (!firstTimePassed)
		{
			return;
		}
		MonoBehaviourInstance<CameraController>.Instance.FadeOut(2f).Complete(delegate
		{
			// With fromElevator true the player goes to waypoint "1" and the flag becomes false,
			// so the next call goes to "5".
			GameController.Player.Movement.CurrentWaypointName = ((!fromElevator) ? "5" : "1");
			fromElevator = !fromElevator;
			MonoBehaviourInstance<CameraController>.Instance.FadeIn(2f);
		});
	}

	private void Eye2BinCombinPopUpComplete()
	{
		MonoBehaviourInstance<HintSystem>.Instance.RemoveHint("59");
	}

	public override void Initialize()
	{
		GameController.Player.ChangePlayerAnimationSet("Crawling");
		GameController.Player.Movement.movementSpeed = 5f;
		firstTimePassed = GameSaveSystem.Instance.GetBool(FirstTimePassed_Key);
		fromElevator = GameSaveSystem.Instance.GetBool(FromElevator_Key, true);
		if (fromElevator)
		{
			GameController.Player.Movement.CurrentWaypointName = "5";
			GameController.Player.Movement.Direction = -1;
		}
		else
		{
			GameController.Player.Movement.CurrentWaypointName = "1";
			GameController.Player.Movement.Direction = 1;
		}
		// Written at the end of Initialize, so firstTimePassed stays false for the whole first
		// visit and reads true on later ones.
		GameSaveSystem.Instance.SetBool(FirstTimePassed_Key, true);
	}
}
