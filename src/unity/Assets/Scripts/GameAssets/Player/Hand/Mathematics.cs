using UnityEngine;

static class Mathematics
{
    // The rotation about Z that turns the X axis to point from one point to the other on screen.
    public static Quaternion GetScreenAngle(Vector3 from, Vector3 to)
    {
        return Quaternion.Euler(0, 0, Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg);
    }
}
