// Stand-in for iTweenPath (the path component of iTween's visual editor): named node lists, looked up by name among the
// enabled paths of the loaded scene.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

    public int nodeCount { get { return nodes.Count; } }

    public static Vector3[] GetPath(string RequestedName)
    {
        foreach (iTweenPath P in FindObjectsOfType<iTweenPath>())
            if (P.pathName.ToLower() == RequestedName.ToLower()) return P.nodes.ToArray();
        Debug.Log("No path with that name (" + RequestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
