/*
 * Base for full-screen comic playback, reached through a lazily created shared instance of
 * StandAloneComicPlayer. Initialize builds a quad for the comic, a black backdrop quad, an
 * AudioSource, a skip button sprite with its own collider and a tweener, and subscribes
 * PauseCallback to the play and pause broadcasts. Instance only adds the component, so Initialize
 * has to run before Play, which uses those objects. Play places everything in front of a camera or
 * under a parent and pauses SoundSystem. The subclass then plays the media and calls OnFinished,
 * which hides, stops, calls back and resumes SoundSystem.
 */
using System;
using UnityEngine;

internal abstract class ComicPlayer : MonoBehaviourBase
{
    #region Fields
    /// <summary>
    /// Shared by every subclass and set only by the Instance getter.
    /// </summary>
    protected static ComicPlayer instance = null;
    
    protected GameObject skipButton;

    protected GameObject quad;
    protected GameObject blackQuad;
    protected float aspectRatio;

    protected AudioSource audioSource;

    protected AudioClip sound;

    protected Action onFinished;

    protected bool autoClose = true;
    /// <summary>
    /// True while nothing is playing. Play in the subclass clears it, and OnFinished sets it again.
    /// </summary>
    protected bool isFinished = true;


    /// <summary>
    /// Cached by the subclass's material getter.
    /// </summary>
    protected Material _movieMat;
    private Tweener tweener;
    #endregion

    #region Properties
    public static ComicPlayer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject comicPlayer = new GameObject("ComicPlayer");
                // On first access this creates a GameObject named ComicPlayer with a
                // StandAloneComicPlayer component.
                instance = comicPlayer.AddComponent<StandAloneComicPlayer>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Read once in Initialize to texture the comic quad.
    /// </summary>
    protected abstract Material material { get; }
    #endregion

    #region Methods
    private void OnDestroy()
    {
        // Removes the two listeners that Initialize adds.
        Messenger.RemoveListener(Constants.Game_Played, PauseCallback);
        Messenger.RemoveListener(Constants.Game_Paused, PauseCallback);
    }

    protected void OnFinished()
    {
        // With autoClose false the quads stay visible after the comic ends. Audio is still stopped
        // and cleared, and the callback still runs.
        if (autoClose)
        {
            quad.gameObject.SetActive(false);
            blackQuad.gameObject.SetActive(false);
        }

        audioSource.Stop();
        audioSource.clip = null;

        isFinished = true;

        if (onFinished != null)
        {
            onFinished();
        }
        // Resumes the background sound that Play paused.
        MonoBehaviourSingleton<SoundSystem>.Instance.Play();
    }

    public virtual void Initialize()
    {
        #region Create Material
        // A black VertexLit material for the backdrop quad.
        var blackMat = new Material(Shader.Find("VertexLit"));
        blackMat.SetColor("_Color", Color.black);
        #endregion

        #region Create Quad
        quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        quad.GetComponent<MeshRenderer>().material = material;
        quad.gameObject.SetActive(false);
        quad.transform.position = Vector3.zero;
        quad.transform.parent = transform;
        // The colliders that CreatePrimitive adds are destroyed here, and the skip button gets its
        // own BoxCollider.
        Destroy(quad.GetComponent<Collider>());
        #endregion

        #region Create Black Quad
        blackQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        blackQuad.name = "BlackQuad";
        blackQuad.GetComponent<MeshRenderer>().material = blackMat;
        blackQuad.gameObject.SetActive(false);
        blackQuad.transform.position = Vector3.zero;
        blackQuad.transform.parent = transform;
        Destroy(blackQuad.GetComponent<Collider>());
        #endregion

        #region Create Audio
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = false;
        #endregion

        #region Create Some Events
        Messenger.AddListener(Constants.Game_Played, PauseCallback);
        Messenger.AddListener(Constants.Game_Paused, PauseCallback);
        #endregion

        #region Create Skip Button
        skipButton = new GameObject("SkipButton");
        SpriteRenderer renderer = skipButton.AddComponent<SpriteRenderer>();
        renderer.sprite = ResourcesManager.LoadSprite("Comic/skip_button");
        skipButton.AddComponent<BoxCollider>();
        skipButton.transform.localScale = new Vector3(4, 4, 1);
        skipButton.SetActive(false);
        #endregion

        #region Create Tweener
        tweener = Tweener.Create(gameObject);
        #endregion
    }

    public virtual void Play(string Name, bool AutoClose = true, Transform Parent = null, Action OnFinished = null)
    {
        // The tween serves only as a delay: its completion reveals the skip button.
        tweener.Tween(0f, 1f, 5f).Complete(delegate
        {
            skipButton.SetActive(true);
        });

        if (Parent == null)
        {
            // The chained assignment parents all three objects to the camera.
            quad.transform.parent = blackQuad.transform.parent = skipButton.transform.parent = CameraController.Instance.transform;
            var position = CameraController.Instance.transform.position;
            position.z += 1f;
            quad.transform.position = position;

            // The backdrop sits one unit further along z than the comic.
            position.z += 1f;
            blackQuad.transform.position = position;

            // Offsets are scaled from a 1280×768 layout. On 1920×1080 they give x = 1830 and y ≈
            // 98.4 pixels from the bottom-left.
            float ButtonXOffset = 1220f * Screen.width / 1280f;
            float ButtonYOffset = 70 * Screen.height / 768f;

            Vector3 buttonPos = CameraController.Camera.ScreenToWorldPoint(new Vector2(ButtonXOffset, ButtonYOffset));
            // The button is placed 0.5 units along z from the camera.
            buttonPos.z = CameraController.Instance.transform.position.z + 0.5f;

            skipButton.transform.position = buttonPos;
        }
        else
        {
            // With a custom parent, the skip button is not reparented. It is only repositioned
            // when that parent has a Camera.
            quad.transform.parent = blackQuad.transform.parent = Parent;
            var position = Parent.position;
            position.z += 1f;
            quad.transform.position = position;

            position.z += 1f;
            blackQuad.transform.position = position;

            var camera = Parent.GetComponent<Camera>();
            if (camera != null)
            {
                float ButtonXOffset = 1220f * Screen.width / 1280f;
                float ButtonYOffset = 70 * Screen.height / 768f;

                Vector3 buttonPos = camera.ScreenToWorldPoint(new Vector2(ButtonXOffset, ButtonYOffset));
                buttonPos.z = Parent.transform.position.z + 0.5f;

                skipButton.transform.position = buttonPos;
            }
        }


        // Background sound stays paused until OnFinished.
        MonoBehaviourSingleton<SoundSystem>.Instance.Pause();
    }
    #endregion

    #region Abstract Methods
    protected abstract void PauseCallback();
    
    protected abstract void Update();
    #endregion
}
