/*
 * Controls a fly that hovers 25 above the player's current waypoint and jitters while released.
 * Release shows it and starts the jitter loop, and Entangle and BeingEaten hide it. Update moves
 * it to the player's new waypoint once the player has been elsewhere for 0.2 seconds, except at
 * waypoint 5.
 */
using UnityEngine;
using System;

class ParkingFly : MonoBehaviourBase 
{
	Tweener tweener;
	bool isTransTo = false;
	float delayFrame = 0f;
	[HideInInspector]
	public Waypoint CurWayPoint;
	Transform fly;
	bool inScene = false;

	float Delay = 0.2f;
	float playerHeight = 25;

	public bool IsTransing { get { return isTransTo; } }
	public string CurWayPointName 
	{ 
		get{return CurWayPoint.name;}
		set{CurWayPoint = GameController.Player.Movement.GetWaypoint(value);}
	}
	public bool InScene { get{ return inScene; } }

	// Use this for initialization
	void Start () 
	{
		tweener = Tweener.Create(gameObject);
		fly = transform.Find("Fly");
		Entangle();
	}

	void VizViz()
	{
		if(!inScene)
			return;
		Vector3 pos = Vector3.zero;
		// Integer Random.Range excludes its maximum, so each offset is -2 to 1. The loop ends when
		// a later call finds inScene false.
		pos.x = UnityEngine.Random.Range(-2, 2);
		pos.y = UnityEngine.Random.Range(-2, 2);
		pos = transform.position + pos;
		pos.z = -1;
		tweener.MoveTo(fly, 0.09f, pos).Complete(()=>{
			VizViz();
		});
	}
	public void ReleaseOnPillar(Vector3 Position)
	{
		Release();
		var pos = Position;
		pos.y = GameController.Player.transform.position.y + playerHeight;
		pos.z = transform.position.z;
		// The fly rises to player height above the given point, then sets the chameleon chasing.
		// FlyOnPillar is broadcast with false when the chameleon reaches it.
		tweener.MoveTo(transform, 0.3f, pos).Complete(()=>{
			Identity.GetObject<Transform>("Chameleon").GetComponent<Chameleon>().ChaseFly(()=>{
				Messenger.Broadcast("FlyOnPillar", false);
			});
		});
	}

	void TransTo(Waypoint DesWaypoint)
	{
		// isTransTo stays true during the tween, so Update and Chameleon.FlyInTarget ignore the
		// fly mid-flight.
		isTransTo = true;
		Vector3 pos = DesWaypoint.transform.position + new Vector3(0, playerHeight, 0);
		pos.z = transform.position.z;
		tweener.MoveTo(transform, 1, pos).Complete(()=>{
			CurWayPoint = DesWaypoint;
			isTransTo = false;
		});
	}

	public void BeingEaten()
	{
		Entangle();
	}

	public void Entangle()
	{
		inScene = false;
		fly.gameObject.SetActive(false);
	}

	public void Release()
	{
		inScene = true;
		fly.gameObject.SetActive(true);
		VizViz();
	}

	public void Release(Waypoint DesWaypoint)
	{
		Release();
		TransTo(DesWaypoint);
	}

	void Update () 
	{
		if(!inScene)
			return;
		if(!isTransTo && CurWayPoint != GameController.Player.Movement.CurrentWaypoint && GameController.Player.Movement.CurrentWaypointName != "5")
		{
			delayFrame += Time.deltaTime;
			if(delayFrame >= Delay)
			{
				delayFrame = 0f;
				TransTo(GameController.Player.Movement.CurrentWaypoint);
			}
		}
	}
}
