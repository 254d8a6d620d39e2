/*
 * Shows one line at a time, centred above the player's head, taken by code from the "Monologues"
 * JSON text. Show picks the line and gives it a time that grows with its length. Update counts
 * that time down each frame and keeps the text above the player. Stop hides the text and runs the
 * caller's callback once. Setting the lock stops any line on screen, and while it stays set every
 * Show is skipped.
 */
using System;
using SimpleJSON;
using UnityEngine;

internal class MonolougeSystem : MonoBehaviourSingleton<MonolougeSystem>
{
	private const float Seconds_Per_Letter = 0.08f;

	private const float Min_Show_Time = 2f;

	private const int Font_Size = 30;

	private const float Head_Height = 17f;

	private JSONClass lines;

	private GUIOutlinedText monolougeText;

	private GUIStyle guiStyle;

	/// <summary>
	/// Negative means no line is showing; zero or more is the time left for the line on screen.
	/// </summary>
	private float showTime = -1f;

	private Action onDone;

	private bool isLock;

	// While locked (a dialog, a comic, the hint device) no line shows: the one showing ends.
	public bool IsLock
	{
		get
		{
			return isLock;
		}
		set
		{
			isLock = value;
			if (isLock)
			{
				Stop();
			}
		}
	}

	/// <summary>
	/// Called by every Show, so the caller need not call it first. The JSON is parsed only once,
	/// and the text object is created only once.
	/// </summary>
	public void Initialize()
	{
		if (lines == null)
		{
			lines = JSON.Parse(ResourcesManager.LoadText("Monologues")) as JSONClass;
		}
		if (monolougeText != null)
		{
			return;
		}
		GameObject textObject = new GameObject("MonolougeText");
		textObject.transform.parent = transform;
		monolougeText = textObject.AddComponent<GUIOutlinedText>();
		monolougeText.font = ResourcesManager.LoadFont("B Yekan_p30download.com");
		// The size is scaled from a 1280-pixel-wide screen with integer division: a
		// 1000-pixel-wide screen gives 30 * 1000 / 1280 = 23.
		monolougeText.fontSize = Font_Size * Screen.width / 1280;
		monolougeText.anchor = TextAnchor.MiddleCenter;
		monolougeText.color = Color.white;
		monolougeText.enabled = false;
		guiStyle = new GUIStyle();
		guiStyle.font = monolougeText.font;
		guiStyle.fontSize = monolougeText.fontSize;
	}

	// Force: replace the line showing; otherwise a line asked for while one shows is skipped. OnDone runs when the line ends or is skipped.
	public void Show(string Code, bool Force = false, Action OnDone = null)
	{
		Initialize();
		// A Show that is skipped still calls OnDone at once, so code waiting on it goes on. The
		// warning is given only when the code has no line.
		if (isLock || (showTime >= 0f && !Force) || lines == null || lines[Code] == null)
		{
			if (lines == null || lines[Code] == null)
			{
				Log.Warning("No monolouge for code [" + Code + "]");
			}
			if (OnDone != null)
			{
				OnDone();
			}
			return;
		}
		// A forced Show first ends the old line, running that line's callback before the new one
		// is stored.
		Stop();
		string line = DialogManager.FixNonWidthOptionalBreak(lines[Code].Value);
		monolougeText.text = NBidi.NBidi.LogicalToVisual(line);
		monolougeText.enabled = true;
		// A 50-letter line shows for 4 seconds; a 10-letter line would get 0.8 seconds, so it gets
		// the 2-second minimum.
		showTime = Mathf.Max(Min_Show_Time, line.Length * Seconds_Per_Letter);
		onDone = OnDone;
		PlaceAbovePlayer();
	}

	public void Stop()
	{
		if (showTime < 0f)
		{
			return;
		}
		showTime = -1f;
		monolougeText.enabled = false;
		// The callback is cleared before it runs, so a Show made inside it keeps its own callback
		// and it is never run twice.
		Action done = onDone;
		onDone = null;
		if (done != null)
		{
			done();
		}
	}

	private void Update()
	{
		if (showTime < 0f)
		{
			return;
		}
		// Clamping to zero lets the exact comparison below end the line on the frame its time runs
		// out.
		showTime = Mathf.Max(0f, showTime - Time.deltaTime);
		if (showTime == 0f)
		{
			Stop();
		}
		else
		{
			PlaceAbovePlayer();
		}
	}

	private void PlaceAbovePlayer()
	{
		// The offset is added in world units above the player's position, before converting to
		// screen pixels.
		Vector3 position = CameraController.Camera.WorldToScreenPoint(GameController.Player.transform.position + new Vector3(0f, Head_Height, 0f));
		Vector2 size = guiStyle.CalcSize(new GUIContent(monolougeText.text));
		// Keeps the whole text at least 10 pixels inside the screen's sides. With text 200 pixels
		// wide on a 1280-pixel screen, x stays between 110 and 1170.
		position.x = Mathf.Clamp(position.x, size.x / 2f + 10f, Screen.width - size.x / 2f - 10f);
		monolougeText.transform.position = CameraController.Camera.ScreenToViewportPoint(position);
	}
}
