/*
 * Drives the side-scrolling camera. It keeps the view between the two active CameraSplit markers
 * around the player, places border objects just outside them, and owns a full-screen fade quad.
 * Start gathers the splits and sorts them by x. After a one-second wait it runs the save and scene
 * setup calls, snaps to the player and fades in, then broadcasts that the level has started.
 * LateUpdate follows the player with a smoothing lerp unless Manual is set, DoFollow is off or
 * there is no right split. The fade, overlay and move helpers share one Tweener and return its
 * promise where callers chain more work.
 */
using UnityEngine;
using System;
using System.Collections;

class CameraController : MonoBehaviourInstance<CameraController>
{
	const float Level_Fade_In_Time = 1f;
	const float Border_Half_Width = 4f;
	const float INTER_SEGMENT_DELAY = 0.1f;
	const int FADE_SEGMENTS = 4;
	const float POPUP_OVERLAY_ALPHA = 0.6f;
	public GameObject Splits;
	public bool DoFollow = true;

	Transform player;
	
	Transform _fade;
	Material _fadeMaterial;
	Transform _leftBorder;
	Transform _rightBorder;
	
	CameraSplit[] _splits;
	int _currentLeftIndex;
	bool ignoreSplitUpdate = false;
	
	static new Camera camera = null;
	public static new Camera Camera {
		get {
			// Looked up once with FindObjectOfType and cached in a static field shared by every
			// instance.
			if (camera == null)
				camera = FindObjectOfType (typeof(Camera)) as Camera;
			return camera;
		}
	}

	#region Public properties
	Tweener tweener;
	public bool Manual {
		set { manual = value; }
	}
	#endregion

	bool manual = false;
	float cameraHalfWidth;
	
	CameraSplit leftSplit;
	CameraSplit rightSplit;

	public float Width { get { return cameraHalfWidth * 2.01f; } }
	public float Left { get { return transform.position.x - cameraHalfWidth; } }
	public float Right { get { return transform.position.x + cameraHalfWidth; } }

	void Awake ()
	{
		tweener = Tweener.Create (gameObject);
		// Half the visible width is the orthographic half-height times the aspect; size 5 at 16:9
		// gives about 8.89.
		cameraHalfWidth = Camera.orthographicSize * Camera.aspect;
		PauseMenu.Create ();
	}
	
	// Use this for initialization
	void Start ()
	{
		player = GameController.Player.transform;
		
		_fade = Identity.GetObject<Transform> ("Fade", false);
		_fadeMaterial = _fade.renderer.material;
		_leftBorder = Identity.GetObject<Transform> ("LeftBorder", false);
		_rightBorder = Identity.GetObject<Transform> ("RightBorder", false);
		_fade.localScale = new Vector3 (cameraHalfWidth, 1, Camera.orthographicSize);
		_fade.localScale = new Vector3 (cameraHalfWidth, 1, Camera.orthographicSize);
		// Borders are 2 × 4 = 8 units wide and scaled to the orthographic size.
		_leftBorder.localScale = _rightBorder.localScale = new Vector3 (2 * Border_Half_Width, 1, Camera.orthographicSize);
		
		if (Splits == null) {
			_splits = new CameraSplit[0];
		} else {
			CameraSplit[] splits = Splits.GetComponentsInChildren<CameraSplit> ();
			GatherSplits (splits);
		}
		
		// With two or fewer splits the bounds are worked out once here and never refreshed in
		// LateUpdate.
		ignoreSplitUpdate = _splits.Length <= 2;
		UpdateBoundsIndex ();
		
		GameController.Instance.Scene.SetSceneState ();
		StartCoroutine(WaitAndStartLevel());
	}

	void LateUpdate ()
	{
		if (manual || !DoFollow || rightSplit == null)
			return;

		if (!ignoreSplitUpdate) {
			UpdateBoundsIndex ();
		}
		// Camera centre limits that keep the view's edges inside the two splits.
		float safeLeft = leftSplit.x + cameraHalfWidth;
		float safeRight = rightSplit.x - cameraHalfWidth;

		float newCameraPosition;
		// When two splits are closer than the view width, the camera centres between them: splits
		// at 0 and 10 with half-width 8 give safeLeft 8, safeRight 2 and centre 5.
		if (_splits.Length <= 2 && (rightSplit.x - leftSplit.x) < cameraHalfWidth * 2) {
			newCameraPosition = safeLeft + (safeRight - safeLeft) / 2;
		} else {
			newCameraPosition = Mathf.Clamp(player.position.x, safeLeft, safeRight);
		}
		// The borders sit 10 units outside the splits.
		float leftBorderPosition = leftSplit.x - 10;
		float rightBorderPosition = rightSplit.x + 10;

		// A factor of 0.1 moves the camera a tenth of the remaining distance each LateUpdate, so
		// the catch-up speed depends on frame rate.
		transform.position = Vector3.Lerp (transform.position, new Vector3 (newCameraPosition, transform.position.y, transform.position.z), INTER_SEGMENT_DELAY);
		_leftBorder.position = new Vector3 (leftBorderPosition, _leftBorder.position.y, _leftBorder.position.z);
		_rightBorder.position = new Vector3 (rightBorderPosition, _rightBorder.position.y, _rightBorder.position.z);
	}
	IEnumerator WaitAndStartLevel ()
	{
		yield return new WaitForSeconds(Level_Fade_In_Time);
		StartLevel ();
	}
	void StartLevel ()
	{
		LevelLoaded ();
		// Snaps to the player before fading in, so the first visible frame doesn't start with a
		// lerp.
		transform.position = new Vector3 (player.position.x, transform.position.y, transform.position.z);
		FadeIn (Level_Fade_In_Time)
			.Complete (() => {
			GameController.Instance.Scene.LevelStarted ();
			Messenger.Broadcast (Constants.Level_Started, false);
		});
	}
	void LevelLoaded ()
	{
		SettingsSaveSystem.Instance.SaveState (string.Empty);
		GameSaveSystem.Instance.LoadSceneState ();
		GameController.Instance.Scene.Initialize ();
		DialogManager.Instance.Initialize ();
	}
	void SetFadeAlpha (float value)
	{
		_fadeMaterial.color = new Color (0, 0, 0, value);
	}

	void UpdateBoundsIndex ()
	{
		if (_splits.Length == 0)
			return;

		// Scans from the right for the last active split left of the player. If none qualifies,
		// the previous index is kept (0 at first).
		for (int i = _splits.Length - 1; i >= 0; --i) {
			if (_splits [i].x < player.position.x && _splits [i].gameObject.activeSelf) {
				_currentLeftIndex = i;
				break;
			}
		}
		leftSplit = _splits [_currentLeftIndex];
		// The right split is the next active one after it; if none is found, rightSplit keeps its
		// earlier value.
		for (int i = _currentLeftIndex + 1; i < _splits.Length; ++i) {
			if (_splits [i].gameObject.activeSelf) {
				rightSplit = _splits [i];
				break;
			}
		}
	}

	void GatherSplits (CameraSplit[] splits)
	{
		// Sorted by x at Start time, so array order matches the left-to-right order
		// UpdateBoundsIndex relies on.
		Array.Sort (splits, (a, b) => a.transform.position.x.CompareTo (b.transform.position.x));
		_splits = splits;
	}
	
	#region Tweens
	public TweenCallbackPromise FadeOut (float Time = 1f)
	{
		return tweener
			.Tween (0, 1, Time)
			.UpdateWithPercent (p => SetFadeAlpha (p));
	}

	public TweenCallbackPromise FadeIn (float Time = 1f)
	{
		return tweener
			.Tween (0, 1, Time)
			.UpdateWithPercent (p => SetFadeAlpha (1 - p));
	}

	public void ShowPopupOverlay ()
	{
		// The overlay dims to 0.6 alpha over one second, and HidePopupOverlay clears it over half
		// a second.
		tweener
			.Tween (0, POPUP_OVERLAY_ALPHA, 1f)
			.UpdateWithValue (v => SetFadeAlpha (v));
	}

	public void HidePopupOverlay ()
	{
		tweener
			.Tween (POPUP_OVERLAY_ALPHA, 0, 0.5f)
			.UpdateWithValue (v => SetFadeAlpha (v));
	}

	public TweenCallbackPromise MoveToRelative (float X, float Y, float Time = 1f)
	{
		return MoveTo (transform.position.x + X, transform.position.y + Y, Time);
	}

	public TweenCallbackPromise MoveToX (float X, float Time = 1f)
	{
		return MoveTo (X, transform.position.y, Time);
	}

	public TweenCallbackPromise MoveToY (float Y, float Time = 1f)
	{
		return MoveTo (transform.position.x, Y, Time);
	}

	public TweenCallbackPromise MoveTo (float X, float Y, float Time = 1f)
	{
		// z is kept as it is. LateUpdate also writes the position every frame unless Manual is
		// set, DoFollow is false or there is no right split.
		return tweener
			.MoveTo (transform, Time, new Vector3 (X, Y, transform.position.z));
	}
	#endregion
	
}
