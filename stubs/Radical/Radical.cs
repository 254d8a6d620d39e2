// Stand-in for Radical (whydoidoit's Unity extensions): SetParent that keeps the child's local position and rotation.
using UnityEngine;

public static class Radical
{
    public static void SetParent(Transform Child, Transform Parent)
    {
        Vector3 Position = Child.localPosition;
        Quaternion Rotation = Child.localRotation;
        Child.parent = Parent;
        Child.localPosition = Position;
        Child.localRotation = Rotation;
    }

    public static void SetParent(GameObject Child, GameObject Parent) { SetParent(Child.transform, Parent.transform); }
}
