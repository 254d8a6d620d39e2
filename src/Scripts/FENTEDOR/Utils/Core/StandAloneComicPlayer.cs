/*
 * Plays a comic as a movie texture loaded from "Comics/HD/<name>", with optional audio from
 * "Comics/<name>". The quad is sized to the camera's width at the movie's aspect ratio, and the
 * black backdrop fills the whole view. While the comic runs, monologues are locked and the hint
 * icon is hidden. Update ends playback when the movie stops on its own or the skip button is
 * tapped. Both pause broadcasts toggle the movie through PauseCallback.
 */
using System;
using UnityEngine;

internal class StandAloneComicPlayer : ComicPlayer
{
    #region Fields
    private MovieTexture winMovieTexture;
    /// <summary>
    /// True from Play until the comic ends or is skipped, so the finishing steps run once.
    /// </summary>
    private bool isComicStart;
    /// <summary>
    /// Keeps Update from treating a paused movie as finished.
    /// </summary>
    private bool isPaused;
    #endregion

    #region Properties
    protected override Material material
    {
        get
        {
            // Created on first read, which happens in Initialize.
            if (_movieMat == null)
            {
                _movieMat = new Material(Shader.Find("BakhtakCity/Comic/Effects"));
            }

            return _movieMat;
        }
    }
    #endregion

    #region Methods
    public override void Play(string Name, bool AutoClose = true, Transform Parent = null, Action OnFinished = null)
    {
        base.Play(Name, AutoClose, Parent, OnFinished);

        MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = true;
        MonoBehaviourInstance<HintSystem>.Instance.ShowIcon = false;

        winMovieTexture = ResourcesManager.LoadMovie("Comics/HD/" + Name);
        quad.gameObject.SetActive(true);
        blackQuad.gameObject.SetActive(true);

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        sound = ResourcesManager.LoadAudio("Comics/" + Name);

        quad.renderer.material.mainTexture = winMovieTexture;
        winMovieTexture.Play();
        isComicStart = true;
        isPaused = false;

        if (sound != null)
        {
            audioSource.clip = sound;
            audioSource.loop = false;
            audioSource.Play();
        }
        

        // A 1920×1080 movie gives 1.777….
        aspectRatio = (float)winMovieTexture.width / winMovieTexture.height;

        // Used as the depth for ViewportToWorldPoint, so the view edges are measured at the quad's
        // distance.
        float distanceToCamera = (quad.transform.position - CameraController.Instance.transform.position).z;
        
        // Set scale as camera view
        float quadLeft = CameraController.Camera.ViewportToWorldPoint(new Vector3(0f, 0f, distanceToCamera)).x;
        float quadRight = CameraController.Camera.ViewportToWorldPoint(new Vector3(1f, 0f, distanceToCamera)).x;
        float quadGround = CameraController.Camera.ViewportToWorldPoint(new Vector3(0f, 0f, distanceToCamera)).y;
        float quadSky = CameraController.Camera.ViewportToWorldPoint(new Vector3(0f, 1f, distanceToCamera)).y;

        Vector3 scale = quad.transform.localScale;
        scale.x = quadRight - quadLeft;
        // Full view width, height taken from the aspect ratio: a view 20 units wide at 16:9 gives
        // 11.25.
        scale.y = scale.x / aspectRatio;
        quad.transform.localScale = scale;

        scale.x = quadRight - quadLeft;
        // The backdrop covers the entire view, so letterbox areas show black.
        scale.y = quadSky - quadGround;
        blackQuad.transform.localScale = scale;

        this.autoClose = AutoClose;
        this.onFinished = OnFinished;
        // Set last. Once isFinished is false, PauseCallback is allowed to act.
        isFinished = false;
    }

    /// <summary>
    /// Game_Played and Game_Paused both land here. The state is flipped according to whether the
    /// movie is currently playing.
    /// </summary>
    protected override void PauseCallback()
    {
        if (isFinished)
            return;

        if (!winMovieTexture.isPlaying)
        {
            winMovieTexture.Play();
            audioSource.Play();
            isPaused = false;
        }
        else
        {
            winMovieTexture.Pause();
            audioSource.Pause();
            isPaused = true;
        }
    }

    protected override void Update()
    {

        // The movie stopped without being paused, so it reached its end.
        if (isComicStart && !winMovieTexture.isPlaying && !isPaused)
        {
            isComicStart = false;
            MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = false;
            skipButton.SetActive(false);
            OnFinished();
        }
        

        // A skip needs a touch released over the button's transform, and it only acts while the
        // movie is playing.
        if (InputManager.IsThereTouchUp && MonoBehaviourSingleton<InputRay>.Instance.Transform == skipButton.transform)
        {
            if (winMovieTexture != null && winMovieTexture.isPlaying)
            {
                winMovieTexture.Stop();
                isComicStart = false;
                MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = false;
                skipButton.SetActive(false);
                OnFinished();
            }
        }
    }
    #endregion
}
