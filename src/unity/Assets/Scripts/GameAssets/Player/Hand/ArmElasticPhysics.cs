/*
 * Simulates an arm as a chain of six springy anchor points between a shoulder and a target, and
 * produces the point list that Hand draws as a curve. Each Update first sets the anchors'
 * positions from the current state: evenly spread along the shoulder-to-target path when Rested,
 * or along a reach capped at MaxMagnitude with a sideways bend otherwise. It then steps every
 * anchor and copies the results into Vertices. MaxMagnitude starts at zero and SetState defaults
 * to the first state, so the owner sets both before Update gives a useful shape.
 */
using UnityEngine;

class ArmElasticPhysics
{
    private readonly ElasticVector[] _anchors;
    public ArmElasticPhysics()
    {
        // Anchors 2 and 3 get the larger constant; these are the same two anchors that
        // UpdateActive pushes sideways.
        const float puller = 12;
        _anchors = new[]
        {
            new ElasticVector(5),
            new ElasticVector(5),
            new ElasticVector(puller),
            new ElasticVector(puller),
            new ElasticVector(5),
            new ElasticVector(5)
        };
        // One extra slot holds the shoulder point from _firstVector, so Vertices has 7 entries for
        // 6 anchors.
        _vertices = new Vector3[_anchors.Length + 1];

        _firstVector = new Vector3();
    }

    private Vector3 _firstVector;

    public void Update(Vector3 from, Vector3 to)
    {
        if (_currentState == Hand.State.Rested)
        {
            UpdateRested(from, to);
        }
        else
        {
            UpdateActive(from, to);
        }
        UpdateVertices();
    }

    public Vector3 Velocity
    {
        get
        {
            // Taken from the last anchor, the hand end of the chain; Hand reads it to decide when
            // a grab has settled.
            return _anchors[_anchors.Length - 1].Velocity;
        }
    }

    private void UpdateRested(Vector3 @from, Vector3 to)
    {
        int count = _anchors.Length;
        _firstVector = from;
        for (int i = 0; i < count - 1; i++)
        {
            // With 6 anchors, i runs 0 to 4, giving fractions 0, 1/6 up to 4/6, and the last
            // anchor is pinned to the target below. Slerp blends direction and length, so the
            // points bend along an arc when from and to point different ways.
            _anchors[i].SetPosition(Vector3.Slerp(@from, to, (float)i / count));
        }
        _anchors[_anchors.Length - 1].SetPosition(to);
    }
    private void UpdateActive(Vector3 from, Vector3 to)
    {
        // z is cleared after normalizing, so the direction can be shorter than 1 when the ends
        // differ in depth. The reach is capped at maxMagnitude: from (0,0,0) to (50,0,0) with a
        // cap of 35 gives reach (35,0,0).
        var direction = (to - from).normalized;
        direction.z = 0;
        var reach = Mathf.Min((to - from).magnitude, maxMagnitude) * direction;
        var position = reach + from;
        var reachLength = reach.magnitude;
        var Q90 = Quaternion_Z_90 * direction;
        var Qn90 = Quaternion_Z_Negative_90 * direction;
        // Slack left in the arm: the shorter the reach, the larger the bend. With a cap of 35 and
        // a reach of 15, offset is 20 / 5 = 4.
        var max = maxMagnitude - reachLength;
        const int divider = 5;
        var offset = max / divider;
        // Puts the target at the shoulder's depth so the whole arm lies in one z plane.
        position = new Vector3(position.x, position.y, from.z);
        _firstVector = from;
        _anchors[0].SetPosition(Vector3.Slerp(from, position, .05f));
        _anchors[1].SetPosition(Vector3.Slerp(from, position, .15f));
        // Anchors 2 and 3 are pushed to opposite sides of the line (direction turned +90 and -90
        // degrees about z), giving an S curve that flattens as the reach nears the cap.
        _anchors[2].SetPosition(Vector3.Slerp(from, position, .3f) + (offset * Q90));
        _anchors[3].SetPosition(Vector3.Slerp(from, position, .5f) + (offset * Qn90));
        _anchors[4].SetPosition(Vector3.Slerp(from, position, .95f));
        _anchors[5].SetPosition(position);
    }

    private readonly Quaternion Quaternion_Z_90 = Quaternion.Euler(0, 0, 90);
    private readonly Quaternion Quaternion_Z_Negative_90 = Quaternion.Euler(0, 0, -90);

    public Vector3[] Vertices
    {
        get { return _vertices; }
    }
    private Vector3[] _vertices;
    private void UpdateVertices()
    {
        _vertices[0] = _firstVector;

        for (int i = 0; i < _anchors.Length; i++)
        {
            // Each anchor is stepped once per Update, after its position has been set for this
            // frame, and its result is then copied out.
            _anchors[i].Update();
            _vertices[i + 1] = _anchors[i].Position;
        }
    }

    private float maxMagnitude;

    public float MaxMagnitude
    {
        get { return maxMagnitude; }
        set { maxMagnitude = value; }
    }

    private Hand.State _currentState;

    public void SetState(Hand.State state)
    {
        _currentState = state;
    }
}
