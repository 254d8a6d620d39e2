using UnityEngine;

/// <summary>
/// Runs the FSM class named by Type on this game object, while enabled
/// </summary>
class Brain : MonoBehaviourBase
{
    public string Type;

    private string fsmType;
    private FSM fsm;

    void OnEnable()
    {
        InvokeRepeating("Think", Constants.Fixed_Time_AI_Update, Constants.Fixed_Time_AI_Update);
    }

    void OnDisable()
    {
        CancelInvoke("Think");
    }

    private void Think()
    {
        // (Re)build the FSM when started or when its type is changed (Commands.Set_Brain_Type)
        if (fsm == null || fsmType != Type)
        {
            fsmType = Type;
            fsm = (FSM)System.Activator.CreateInstance(System.Type.GetType(Type, true), new Commands(gameObject));
        }

        fsm.Update();
    }
}
