/*
 * Wraps player, waypoint, object, brain, timer and variable operations in plain methods tied to
 * one GameObject, so game logic can act on the scene through a single Commands instance. Player
 * and waypoint calls go through the static GameController.Player. Object calls find their targets
 * by name through Identity. Timers and variables live in per-instance dictionaries, so two
 * Commands objects never share entries.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Provide simple commands that can be used in game logic.
/// </summary>
class Commands
{
    private GameObject gameObject;
    private Brain brain;
    private AnimationController animation;
    private Dictionary<string, float> timers = new Dictionary<string, float>();
    private Dictionary<string, object> variables = new Dictionary<string, object>();
    /// <summary>
    /// Caches the Brain and AnimationController once; GetComponent yields null when one is missing,
    /// and Set_Brain_Type or Play_Animation would then throw.
    /// </summary>
    public Commands(GameObject GameObject)
    {
        gameObject = GameObject;
        brain = gameObject.GetComponent<Brain>();
        animation = gameObject.GetComponent<AnimationController>();
    }

    #region Player
    public Vector3 Get_Player_Position()
    {
        return GameController.Player.transform.position;
    }
    public string Get_Player_Waypoint_Name()
    {
        return GameController.Player.Movement.CurrentWaypointName;
    }

    public void Set_Player_Animation(string Name, System.Action CompleteCallback)
    {
        GameController.Player.PlayClip(Name, false).Complete(CompleteCallback);
    }

    public void Set_Player_Animation(string Name, bool Loop)
    {
        GameController.Player.PlayClip(Name, Loop);
    }

    public void Set_Player_Lock(bool Lock)
    {
        GameController.Player.Locked = Lock;
    }
    #endregion

    #region Waypoint
    public Vector3 Get_WayPoint_Position(string Name)
    {
        return GameController.Player.Movement.GetWaypoint(Name).transform.position;
    }
    public Waypoint Get_WayPoint(string Name)
    {
        return GameController.Player.Movement.GetWaypoint(Name);
    }
    #endregion

    #region Objects
    public void Play_Animation(string Name, bool Loop)
    {
        animation.PlayClip(Name, Loop);
    }

    public void Play_Animation(string Name, System.Action Action = null)
    {
       animation.PlayClip(Name, Action);    
    }

    public void Set_Object_Position(string Name, Vector3 Position)
    {
        Identity.GetObject<Transform>(Name, false).position = Position;
    }

    public Vector3 Get_Object_Position(string Name)
    {
        return Identity.GetObject<Transform>(Name, false).position;
    }

    public void Set_Object_Active(string Name, bool active)
    {
       Identity.GetObject(Name, true).SetActive(active);
    }

    public T Get_Object_Component<T>(string Name) where T : MonoBehaviourBase
    {
        return Identity.GetObject(Name, true).GetComponent<T>();
    }
    #endregion

    #region Brain and StateMachines
    public void Set_Brain_Type(string Name)
    {
        brain.Type = Name;
    }
    #endregion

    #region Timer
    /// <summary>
    /// Add_Timer and Reset_Timer both store the current Time.time as the start, so adding an
    /// existing name restarts that timer.
    /// </summary>
    public void Add_Timer(string Name)
    {
        timers[Name] = Time.time;
    }

    public void Remove_Timer(string Name)
    {
        timers.Remove(Name);
    }

    public void Reset_Timer(string Name)
    {
        timers[Name] = Time.time;
    }

    /// <summary>
    /// Returns the seconds since the timer was added or reset; for example, a start of 10.0 read at
    /// 12.5 gives 2.5. A name that was never added throws KeyNotFoundException.
    /// </summary>
    public float Get_Timer_Value(string Name)
    {
        return Time.time - timers[Name];
    }
    #endregion

    #region Variable
    public void Set_Variable(string Name, object Value)
    {
        variables[Name] = Value;
    }

    /// <summary>
    /// An unknown name returns default(T). A stored value of another type makes the cast throw; for
    /// example, an int stored and read as float raises InvalidCastException.
    /// </summary>
    public T Get_Variable<T>(string Name)
    {
        if (variables.ContainsKey(Name))
        {
            return (T)variables[Name];
        }
        return default(T);
    }
    #endregion
   
}
