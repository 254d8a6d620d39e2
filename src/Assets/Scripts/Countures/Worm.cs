/*
 * Makes a worm slide out of a randomly chosen hole, go back in, and then wait Delay seconds before
 * doing it again at another hole. Start looks up the holes parent and the worm through Identity
 * and spawns once. Update then runs three phases in turn: out, in, and wait. The flags goOut and
 * goIn and the frameTime countdown select the phase, and Spawn restarts the cycle.
 */
using UnityEngine;

public class Worm : MonoBehaviour {

	public float Speed=2;
    public float Delay=.5f;

    private Transform pos;
    private Transform worm;
    private Transform end;
    private Transform curHole;
    private bool goOut;
    private bool goIn;
    private float frameTime;

	void Start () {
        pos = Identity.GetObject<Transform>("Pos");
        worm = Identity.GetObject<Transform>("Worm");
        // The worm's first child marks its tip. The out phase ends when this tip reaches the
        // hole's x.
        end=worm.GetChild(0);

        Spawn();
	}

	void Update () {
	    if(goOut)
        {
            worm.position += worm.right * Speed * Time.deltaTime; 
            if(end.position.x >=curHole.position.x)
            {
                goOut = false;
                goIn = true;
            }
        }
        else
            if(goIn)
            {
                worm.position -= worm.right * Speed * Time.deltaTime;
                // The in phase ends when the worm's own origin is back at or left of the hole's x.
                if (worm.position.x <= curHole.position.x)
                {
                    goIn = false;
                    frameTime = Delay;
                }
            }

        if(frameTime>0)
        {
            frameTime -= Time.deltaTime;
            if(frameTime<0)
            {
                frameTime = 0;
                Spawn();
            }
        }
	}

    void Spawn()
    {
        // The int overload of Random.Range excludes the max, so any index from 0 to childCount-1
        // can be picked.
        curHole = pos.GetChild(Random.Range(0,pos.childCount));
        worm.position = curHole.position;
        worm.rotation = curHole.rotation;
        goOut = true;
    }
}
