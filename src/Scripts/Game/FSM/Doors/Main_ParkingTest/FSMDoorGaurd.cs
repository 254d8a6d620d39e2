/*
 * Builds a scripted state machine for a parking encounter. A fly is released, and a chameleon
 * chases it. The encounter either leads to attack animations that can damage the player, or to the
 * fly being caught, held in the inventory and finally eaten, after which a comic and the credits
 * play. The constructor registers one timer, creates every state, wires the transitions and sets
 * Default as the starting state. Transitions fire on messages (some broadcast by these states), on
 * the Attack1End variable, or on the timer. One-shot flags keep the timed steps inside OnAction
 * from repeating.
 */
using UnityEngine;
using System;

class FSMDoorGaurd : FSM {

	/// <summary>
	/// Every state shares this one timer. Each state that reads it resets it on entry, so a reading
	/// is the number of seconds since that state began.
	/// </summary>
	const string Timer_Name = "timer"; 

	public FSMDoorGaurd (Commands Commands) : base (Commands) {

		Commands.Add_Timer (Timer_Name);

		Default Default = new Default (Commands);
		Idle Idle = new Idle (Commands);
		ReleaseFly ReleaseFly = new ReleaseFly (Commands);
		ReleaseChameleon ReleaseChameleon = new ReleaseChameleon (Commands);
		Attack1 Attack1 = new Attack1 (Commands);
		GetFly GetFly = new GetFly (Commands);
		FlyInInventory FlyInInventory = new FlyInInventory (Commands);
		RecoveryFly RecoveryFly = new RecoveryFly (Commands);
		End End = new End (Commands);


		Default.AddTransition (
			new DefaultToIdle (Commands, Idle)
		);

		// IdleToDefault always returns false, so only IdleToReleaseFly, which always returns true,
		// can leave Idle.
		Idle.AddTransition (
			new IdleToDefault (Commands, Default)
		);

		Idle.AddTransition (
			new IdleToReleaseFly (Commands, ReleaseFly)
		);

		// Kept in a variable because the same transition object is added to both ReleaseFly and
		// ReleaseChameleon, so GetFlyByPlayer leads to GetFly from either state.
		ReleaseFlyToGetFly ReleaseFlyToGetFly = new ReleaseFlyToGetFly (Commands, GetFly);
		ReleaseFly.AddTransition (ReleaseFlyToGetFly);


		ReleaseFly.AddTransition (
			new ReleaseFlyToReleaseChame (Commands, ReleaseChameleon)
		);


		ReleaseChameleon.AddTransition ( ReleaseFlyToGetFly );
		ReleaseChameleon.AddTransition (
			new ReleaseChameToAttack1 (Commands, Attack1)
		);

		GetFly.AddTransition (
			new GetFlyToReleaseChame (Commands, ReleaseChameleon)
		);

		GetFly.AddTransition (
			new GetFlyToFlyInInv (Commands, FlyInInventory)
		);

		Attack1.AddTransition (
			new Attack1ToReleaseFly (Commands, ReleaseFly)
		);

		FlyInInventory.AddTransition (
			new FlyInInvToRecoveryFly (Commands, RecoveryFly)
		);

		RecoveryFly.AddTransition (
			new RecoveryFlyToReleaseCham (Commands, ReleaseChameleon)
		);

		// FlyInInvToRecoveryFly always returns false, so FlyInInventory is left only through this
		// FlyOnPillar transition.
		FlyInInventory.AddTransition (
			new FlyInInvToEnd (Commands, End)
		);

		SetDefaultState ( Default );

	}

	class Default : State {
		public Default (Commands Commands) : base (Commands) {

		}
	};

	class Idle : State {
		public Idle (Commands Commands) : base (Commands) {

		}
	};

	class ReleaseFly : State {

		/// <summary>
		/// Reset on each entry so that the fly is released once per visit to this state.
		/// </summary>
		private bool isReleaseFly = false;


		public ReleaseFly (Commands Commands) : base (Commands) {

		}

		public override void OnEnter ()
		{
			isReleaseFly = false;

			// Plays the Fly animation with an empty completion callback.
			Commands.Play_Animation ("Fly", () => {

			});

			Commands.Reset_Timer( Timer_Name );
		}

		public override void OnAction ()
		{
			// Example: at 0.8 s, the fly is moved to a fixed point and released toward waypoint 4A
			// or 4B, since Random.Range(0, 2) gives 0 or 1.
			if ( isReleaseFly == false && Commands.Get_Timer_Value( Timer_Name ) >= 0.8f ) {

				int dir = UnityEngine.Random.Range(0, 2);
				string name = dir == 0 ? "4A" : "4B";
				Vector3 pos = new Vector3( 113.4f, -32.7f, -11f );
				Commands.Set_Object_Position("Fly", pos);
				Commands.Get_Object_Component<ParkingFly>("Fly").Release( GameController.Player.Movement.GetWaypoint( name ));
				isReleaseFly = true;

			}

			// Once the timer reaches 5 s, the chameleon chases the fly. When the chase completes
			// it broadcasts EatFly, which ReleaseFlyToReleaseChame listens for.
			if ( Commands.Get_Timer_Value( Timer_Name ) >= 5.0f ) {

				Commands.Get_Object_Component<Chameleon>("Chameleon").ChaseFly( () => {

					Messenger.Broadcast("EatFly", false);

				});

			}

		}
	};

	class ReleaseChameleon : State {

		/// <summary>
		/// Set by OnAction when the fly was not reached; read when the chameleon's action finishes.
		/// </summary>
		private bool rechase = false;
		private bool eatFly = false;

		public ReleaseChameleon (Commands Commands) : base (Commands) {

		}

		/// <summary>
		/// Resets the timer, clears eatFly so that OnAction checks again, and blocks movement input
		/// while the chameleon acts. When the action ends, a pending rechase makes the chameleon
		/// chase the fly and then run this method again. Otherwise the chameleon idles.
		/// </summary>
		private void ChameleonAction(){

		 	Commands.Reset_Timer( Timer_Name );
			Chameleon cham = Commands.Get_Object_Component<Chameleon>("Chameleon");
			eatFly = false;

			InputManager.SetAllow(InputManager.InputLayer.Movement, false);

			cham.PlayActionDog( () => {

				if ( rechase ) {
					rechase = false;

					Commands.Get_Object_Component<Chameleon>("Chameleon").ChaseFly( () => {

						ChameleonAction();
				});
					
				} else {

					cham.PlayIdleDog();
				}
				
			});
		}

		public override void OnEnter ()
		{

			// Removes UnconsciousFly from the inventory each time this state is entered.
			MonoBehaviourInstance<Inventory>.Instance.DeleteItem ("UnconsciousFly");

			ChameleonAction ();

			// The static flag is only ever switched to true here.
			if (SceneParking.IsPushBakhtak == false) {
				SceneParking.IsPushBakhtak = true;
			}
		}

		public override void OnAction ()
		{
			// Example: 0.8 s after the last ChameleonAction, a fly in the target is eaten and
			// GoAttack is broadcast, which leads to Attack1. Otherwise the player and movement
			// input are unlocked and a rechase is queued. eatFly limits this to once per action.
			if ( eatFly == false && Commands.Get_Timer_Value( Timer_Name ) > 0.8f ) {

				// Check if Cham in location on fly
				if( Commands.Get_Object_Component<Chameleon>("Chameleon").FlyInTarget ) {

					Commands.Get_Object_Component<ParkingFly>("Fly").BeingEaten();
					Messenger.Broadcast( "GoAttack", false);

				} else {

					InputManager.SetAllow(InputManager.InputLayer.Movement, true);
					Commands.Set_Player_Lock( false );
					rechase = true;

				}

				eatFly = true;
			}
		}
	};

	class Attack1 : State {

		private string animName = string.Empty; // used to track which flight route BEFORE we play release anim and change the waypoint
		/// <summary>
		/// Seconds after entry at which the hit check runs: 1.0 for Attack2 and 1.55 for Attack3.
		/// </summary>
		private float delay;
		private bool damagePlayer = false;

		public Attack1 (Commands Commands) : base (Commands) {

		}

		public override void OnEnter ()
		{
			
			// Cleared on entry so that Attack1ToReleaseFly waits for this attack's own completion
			// callback.
			Commands.Set_Variable("Attack1End", false);

			ParkingFly fly = Commands.Get_Object_Component<ParkingFly>("Fly");

			// The fly's current waypoint selects the attack: 4A gives Attack2, and any other
			// waypoint gives Attack3.
			animName = fly.CurWayPoint.name == "4A" ? "Attack2" : "Attack3"; 

			if( animName == "Attack2" ) {
				delay = 1.0f;
			} else {
				delay = 1.55f;
			}

			Commands.Reset_Timer( Timer_Name );
			damagePlayer = false;

			// After the attack animation, the chameleon walks back to waypoint 4 and idles, then
			// Attack1End is set, which returns the machine to ReleaseFly.
			Commands.Play_Animation ( animName, () => {

				Commands.Get_Object_Component<Chameleon>("Chameleon").MoveTo( Commands.Get_WayPoint("4").transform, () => {
					Commands.Get_Object_Component<Chameleon>("Chameleon").PlayIdleDog();
					Commands.Set_Variable("Attack1End", true );
				});

			});

		}

		public override void OnAction ()
		{

			// Example: Attack3 hits a player on 4A or 4B, while Attack2 hits only on 4A. The check
			// runs once per entry, after the delay, whether or not it hits.
			if( damagePlayer == false && Commands.Get_Timer_Value( Timer_Name ) > delay ) {

				// If player in waypoint, hit animation , leave 
				if (  ( animName == "Attack2" && Commands.Get_Player_Waypoint_Name() == "4A" ) ||
					( animName == "Attack3" && ( Commands.Get_Player_Waypoint_Name() == "4A" || Commands.Get_Player_Waypoint_Name() == "4B" )) ) {

					// Plays Damage, then loops FearIdle, and only after that unlocks the player
					// and movement input.
					Commands.Set_Player_Animation("Damage", () => {
						Commands.Set_Player_Animation("FearIdle", true );
						Commands.Set_Player_Lock(false);
						InputManager.SetAllow(InputManager.InputLayer.Movement, true);
					});

				}

				damagePlayer = true;

			}


		}
	};

	class GetFly : State {

		public GetFly (Commands Commands) : base (Commands) {

		}

		public override void OnEnter ()
		{
			// Starts a chase with no completion callback; this state is left on the FlyScape or
			// FlyInInventory message.
			Commands.Get_Object_Component<Chameleon>("Chameleon").ChaseFly( null );
		}

	};

	class FlyInInventory : State {

		
		public FlyInInventory (Commands Commands) : base (Commands) {

		}

		public override void OnEnter ()
		{
			Commands.Reset_Timer( Timer_Name );
		}
	};

	class RecoveryFly : State {

		public RecoveryFly (Commands Commands) : base (Commands) {

		}

		public override void OnEnter ()
		{

			// Places the fly at the player's x and y at depth -11, the same depth as the
			// ReleaseFly start point, and then releases it toward 4B.
			Vector3 pos = Commands.Get_Player_Position();
			pos.z = -11f;
			Commands.Set_Object_Position("Fly", pos );

			Commands.Get_Object_Component<ParkingFly>("Fly").Release( GameController.Player.Movement.GetWaypoint("4B") );

			// RecoveryFlyToReleaseCham fires once this timer reaches 5 s.
			Commands.Reset_Timer( Timer_Name );

		}
	};

	class End : State {

		private bool eatFly = false;

		public End (Commands Commands) : base (Commands) {

		}

		public override void OnEnter ()
		{
			Chameleon cham = Commands.Get_Object_Component<Chameleon>("Chameleon");
			eatFly = false;
			Commands.Reset_Timer( Timer_Name );

			cham.PlayActionDog(() => {

				cham.PlayIdleDog();

			});

		}

		public override void OnAction ()
		{
			// 0.8 s after entry, the fly is eaten once and FinalAttack plays. When it ends, the
			// EndofParking comic plays, and the credits load after the comic.
			if ( eatFly == false && Commands.Get_Timer_Value( Timer_Name ) > 0.8f ) {

				Commands.Get_Object_Component<ParkingFly>("Fly").BeingEaten();
				eatFly = true;

				Commands.Play_Animation("FinalAttack", () => {
					
					ComicPlayer.Instance.Play("EndofParking", false, null, () => {
						SceneLoader.LoadCredits();
					});

				});

			}

		}
	};

	class DefaultToIdle : Transition {
		
		public DefaultToIdle ( Commands Commands, Idle To ) : base ( Commands, To ) {

		}
		
		public override bool CheckCondition ()
		{
			// Always true, so Default passes straight on to Idle.
			return true;
		}
	}

	class IdleToDefault : Transition {
		
		public IdleToDefault ( Commands Commands, Default To ) : base ( Commands, To ) {

		}
		
		public override bool CheckCondition ()
		{
			return false;
		}
	}

	class IdleToReleaseFly : Transition {
		
		public IdleToReleaseFly ( Commands Commands, ReleaseFly To ) : base ( Commands, To ) {

		}
		
		public override bool CheckCondition ()
		{
			return true;
		}
	}

	class ReleaseFlyToReleaseChame : Transition {
		
		public ReleaseFlyToReleaseChame ( Commands Commands, ReleaseChameleon To ) : base ( Commands, To ) {

			// Fires once EatFly has been received, as reported by MessageReceived.
			ListenMessage ("EatFly");
		}
		
		public override bool CheckCondition ()
		{
			return MessageReceived ;
		}
	}

	class ReleaseFlyToGetFly : Transition {
		
		public ReleaseFlyToGetFly ( Commands Commands, GetFly To ) : base ( Commands, To ) {

			ListenMessage ("GetFlyByPlayer");
		}
		
		public override bool CheckCondition ()
		{
			return MessageReceived ;
		}
	}

	class ReleaseChameToGetFly : Transition {
		
		public ReleaseChameToGetFly ( Commands Commands, GetFly To ) : base ( Commands, To ) {

		}
		
		public override bool CheckCondition ()
		{
			return false;
		}
	}

	class ReleaseChameToAttack1 : Transition {
		
		public ReleaseChameToAttack1 ( Commands Commands, Attack1 To ) : base ( Commands, To ) {

			ListenMessage ("GoAttack");

		}
		
		public override bool CheckCondition ()
		{
			return MessageReceived ;
		}
	}

	class Attack1ToReleaseFly : Transition {
		
		public Attack1ToReleaseFly ( Commands Commands, ReleaseFly To ) : base ( Commands, To ) {
		
		}
		
		public override bool CheckCondition ()
		{
			// True only after Attack1's completion callback has set the variable.
			return Commands.Get_Variable<bool>("Attack1End") ;
		}
	}

	class GetFlyToReleaseChame : Transition {
		
		public GetFlyToReleaseChame ( Commands Commands, ReleaseChameleon To ) : base ( Commands, To ) {

			ListenMessage ("FlyScape");
		}
		
		public override bool CheckCondition ()
		{
			return MessageReceived ;
		}
	}

	class GetFlyToFlyInInv : Transition {
		
		public GetFlyToFlyInInv ( Commands Commands, FlyInInventory To ) : base ( Commands, To ) {

			ListenMessage ("FlyInInventory");
		}
		
		public override bool CheckCondition ()
		{
			return MessageReceived ;
		}
	}

	class FlyInInvToRecoveryFly : Transition {
		
		public FlyInInvToRecoveryFly ( Commands Commands, RecoveryFly To ) : base ( Commands, To ) {
		
		}
		
		public override bool CheckCondition ()
		{
			return false ;
		}
	}

	class RecoveryFlyToReleaseCham : Transition {
		
		public RecoveryFlyToReleaseCham ( Commands Commands, ReleaseChameleon To ) : base ( Commands, To ) {

		}
		
		public override bool CheckCondition ()
		{
			// Compares against the timer that RecoveryFly resets on entry, so the machine returns
			// to ReleaseChameleon 5 s after recovery starts.
			return Commands.Get_Timer_Value( Timer_Name ) >= 5.0f ;
		}
	}

	class FlyInInvToEnd : Transition {
		
		public FlyInInvToEnd ( Commands Commands, End To ) : base ( Commands, To ) {
			// This FlyOnPillar message is the only way out of FlyInInventory, and it leads to End.
			ListenMessage ("FlyOnPillar");
		}
		
		public override bool CheckCondition ()
		{
			return MessageReceived ;
		}
	}
} 
