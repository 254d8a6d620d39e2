/*
 * SetPosition only moves the target. Position follows only when Update is called, once per frame,
 * with the step scaled by Time.deltaTime.
 */
using UnityEngine;

// A point pulled towards its target by a damped spring; a larger strength follows faster.
class ElasticVector
{
    /// <summary>
    /// A damping ratio below 1 lets the point overshoot its target and settle with some
    /// oscillation.
    /// </summary>
    private const float Damping_Ratio = 0.5f;

    private readonly float _strength;
    private Vector3 _target;
    private Vector3 _position;
    private Vector3 _velocity;

    public ElasticVector(float strength)
    {
        _strength = strength;
    }

    public Vector3 Position
    {
        get { return _position; }
    }

    public Vector3 Velocity
    {
        get { return _velocity; }
    }

    public void SetPosition(Vector3 target)
    {
        _target = target;
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;
        // Spring stiffness is strength squared and damping is 2 × 0.5 × strength. With strength 4,
        // a gap of 1 and no velocity, the acceleration is 16.
        Vector3 acceleration = (_target - _position) * (_strength * _strength) - _velocity * (2f * Damping_Ratio * _strength);
        // Velocity is updated first and the new velocity then moves the position, which keeps the
        // spring stable at frame-sized steps.
        _velocity += acceleration * deltaTime;
        _position += _velocity * deltaTime;
    }
}
