/*
 * Animates the parking doorman. GoToFuckThem stops the hands and runs GetOutOfTheBooth, a chain of
 * clips and relative moves. The chain ends by walking the chameleon from waypoint 1 to waypoint 4
 * at z -11.
 */
using UnityEngine;
using System;

class ParkingDoorman : MonoBehaviour 
{
	Tweener tweener;
	AnimationController animation;
	AnimationController handsAnimation;

	// Use this for initialization
	void Start () 
	{
		tweener = Tweener.Create(gameObject);
		animation = transform.FindChild("Body").GetComponent<AnimationController>();
		handsAnimation = transform.FindChild("Hands").GetComponent<AnimationController>();
		animation.PlayClip("Idle1", true);
	}

	void StandUp(Action CompleteCallback = null)
	{
		animation.PlayClip("StandUp1").Complete(()=>{ 
			animation.PlayClip("StandUp2").Complete(()=>{ 
				if(CompleteCallback != null)
					CompleteCallback();
			}); 
		});
	}

	void GetOutOfTheBooth()
	{
		animation.Direction = -1;
		StandUp(()=>{
			animation.PlayClip("StopToMove").Complete(()=>{
				animation.PlayClip("Move", true);
				MoveToRelative(-15, -0.4f, ()=>{
					// Moves the body 3 back in z before the next two moves.
					animation.transform.Translate(0,0,-3);
					var chameleon = Identity.GetObject<Transform>("Chameleon").GetComponent<Chameleon>();
					var desPos = GameController.Player.Movement.GetWaypoint("4").transform.position;
					desPos.z = -11;
					MoveToRelative(12, -6, ()=>{ 
						MoveToRelative(90, 1, ()=>{
							var fromPos = GameController.Player.Movement.GetWaypoint("1").transform.position;
							fromPos.z = -11;
							chameleon.transform.position = fromPos;
							chameleon.PlayMove(true);
							tweener.MoveTo(chameleon.transform, 3 , desPos).Complete(()=>{
								chameleon.PlayIdleDog();
							});
							animation.PlayClip("MoveToStop");
						}); 
					});
				});
			});
		});
	}

	/// <summary>
	/// Faces the sign of x, where Mathf.Sign gives 1 for 0. The tween lasts |x| / 8, so the -15
	/// step takes 1.875 and the 90 step 11.25.
	/// </summary>
	void MoveToRelative(float x, float y, Action CompleteCallback = null)
	{
		animation.Direction = (int)Mathf.Sign(x);
		tweener.MoveRelative(animation.transform, Mathf.Abs(x) / 8 ,x, y ,0).Complete(()=>{
			if(CompleteCallback != null)
				CompleteCallback();
		});
	}

	public void GoToFuckThem()
	{
		handsAnimation.PlayClip("Stop");
		GetOutOfTheBooth();
	}

	public void Talk()
	{
		animation.PlayClip("Talk", true);
	}

	public void Idle()
	{
		animation.PlayClip("Idle1", true);
	}


}
