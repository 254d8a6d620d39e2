using UnityEngine;

/// <summary>
/// Put it on your GameObject which you want culling to occur on.
/// </summary>
class ObjectCulling : MonoBehaviour
{
    /// <summary>
    /// Check the checkbox if your GameObject doesn't change over the game
    /// </summary>
    public bool IsStatic = false;

    private ObjectCullingManager manager;
    private bool lastActiveState;
    private Renderer[] renderers;
    private Bounds bounds;
    private bool logged;

    /// <summary>
    /// Gets current bounds of the GameObject (while it is deactivated, the last ones it had)
    /// </summary>
    public Bounds Bounds
    {
        get
        {
            // Inactive objects keep their last bounds. Static ones are computed once, in Start.
            if (!IsStatic && lastActiveState)
            {
                // The warning is logged once per object.
                if (!logged && renderers.Length > 1)
                {
                    logged = true;
                    Log.Warning("Here we have performance hit, GameObject ["+name+"] doesn't marked as static and the object and/or it's children have more than one renderer");
                }
                RecalculateBounds();
            }

            return bounds;
        }
    }

    public bool HasRenderer { get { return renderers != null && renderers.Length != 0; } }

    void Start()
    {
        // includeInactive is true, so renderers are found even under disabled children.
        renderers = GetComponentsInChildren<Renderer>(true);
        manager = MonoBehaviourSingleton<ObjectCullingManager>.Instance;
        // Objects without renderers are never registered, so culling leaves them alone.
        if (!HasRenderer)
            return;
        manager.RegisterObject(this);

        if (IsStatic)
        {
            RecalculateBounds();
        }
    }

    void OnDestroy() { manager.UnregisterObject(this); }

    void OnEnable() { lastActiveState = true; }
    void OnDisable() { lastActiveState = false; }

    /// <summary>
    /// Makes container bounds of this GameObject and it's children that contain a renderer
    /// </summary>
    void RecalculateBounds()
    {
        // This needs at least one renderer; only registered objects get here.
        bounds = renderers[0].bounds;

        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
    }

    /// <summary>
    /// <para>What you see is what you get, Does this GameObject visible or not.</para>
    /// This does not calculate visibility itself.
    /// </summary>
    /// <param name="Value"></param>
    public void SetActive(bool Value)
    {
        // A redundant SetActive is skipped. lastActiveState follows OnEnable and OnDisable.
        if (Value == lastActiveState)
            return;

        gameObject.SetActive(Value);
    }
}
