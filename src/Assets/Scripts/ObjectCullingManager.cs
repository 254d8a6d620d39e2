/*
 * Keeps a list of registered ObjectCulling components. At most once every
 * Constants.Fixed_Time_Update seconds, it activates those whose bounds touch the camera frustum
 * and deactivates the rest.
 */
using System.Collections.Generic;
using UnityEngine;

class ObjectCullingManager : MonoBehaviourSingleton<ObjectCullingManager>
{
    private float lastUpdateTime;
    private List<ObjectCulling> objects = new List<ObjectCulling>();

    void Update()
    {
        // Tests run only when more than Fixed_Time_Update seconds have passed since the last run.
        if(Time.time - lastUpdateTime <= Constants.Fixed_Time_Update)
        {
            return;
        }
        lastUpdateTime = Time.time;
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(CameraController.Camera);

        for (int i = 0; i < objects.Count; i++)
        {
            UpdateObjectActivity(planes, objects[i]);
        }
    }

    public void RegisterObject(ObjectCulling Object) { objects.Add(Object); }
    public void UnregisterObject(ObjectCulling Object) { objects.Remove(Object); }

    /// <summary>
    /// TestPlanesAABB returns true when the box is inside the frustum or crosses it.
    /// </summary>
    private static void UpdateObjectActivity(Plane[] Planes, ObjectCulling Object) { Object.SetActive(GeometryUtility.TestPlanesAABB(Planes, Object.Bounds)); }
}
