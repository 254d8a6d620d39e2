/*
 * Drives the scene's branching conversations: Initialize loads language, character and per-scene
 * dialog data from text resources, then builds the four-choice tree UI, a close button, a skip
 * button and the text and audio objects. Play selects one dialog set by key, locks player input
 * and the monologue and hint systems, and starts at the set's node with ID 0. ShowDialogText walks
 * chains of lines linked by Answer, and ShowDialogTree either ends a chain or offers up to four
 * child nodes as choices, which BlockInputUp resolves. Update counts down each line's display time
 * and then advances, returns to the first choice node, or shuts everything down. Initialize must
 * run before Play, because Play uses the objects it creates.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

internal class DialogManager : MonoBehaviourSingleton<DialogManager>
{
	private const string D_Start = "DialogStart";

	private const string D_End = "DialogEnd";

	private string charName = string.Empty;

	private string nextCharName = string.Empty;

	/// <summary>
	/// Keyed by character ID. It is filled only while empty, so it survives later Initialize calls;
	/// a duplicate ID in the data makes Add throw.
	/// </summary>
	private Dictionary<int, DialogInfo> infoList = new Dictionary<int, DialogInfo>();

	/// <summary>
	/// The node currently being played, or whose children are currently offered as choices.
	/// </summary>
	private DialogData curDialogData;

	/// <summary>
	/// The next line of a running Answer chain; while null, ShowDialogText starts from
	/// curDialogData instead.
	/// </summary>
	private DialogData ansDialogData;

	private DialogInfo playerInfo;

	/// <summary>
	/// Seconds left for the visible line. A negative value means no timer is running, and Update
	/// then does nothing with it.
	/// </summary>
	private float showTextFrame;

	private Dictionary<int, DialogData> dialogList = new Dictionary<int, DialogData>();

	/// <summary>
	/// Dialog key to that set's nodes, keyed by node ID; Play copies one entry into dialogList.
	/// </summary>
	private Dictionary<int, Dictionary<int, DialogData>> multiDialogList = new Dictionary<int, Dictionary<int, DialogData>>();

	/// <summary>
	/// Only characters found in the scene are added, and SetDialogText looks up the speaker here,
	/// so every speaking character must be present.
	/// </summary>
	private Dictionary<int, Transform> characters = new Dictionary<int, Transform>();

	private GameObject MainTree;

	private DialogTreeButton button1;

	private DialogTreeButton button2;

	private DialogTreeButton button3;

	private DialogTreeButton button4;

	private GUIText text1;

	private GUIText text2;

	private GUIText text3;

	private GUIText text4;

	private GUIOutlinedText dialogText;

	private GUIStyle guiStyle;

	/// <summary>
	/// Remembers whether the text was visible when the game paused, so that resume restores it.
	/// </summary>
	private bool isShowDialogText;

	private GameObject labels;

	private Color labelColor;

	private Font font;

	private GameObject skipButton;

	private bool isTreeDialogCreate;

	private bool treeEnabled;

	private bool circleDown;

	private bool showTree;

	private float showTreeFrame;

	private bool rtl;

	/// <summary>
	/// The node whose children are the top-level choices; each finished branch removes one child
	/// from it.
	/// </summary>
	private DialogData firstDialogData;

	private string curLanguageKey = "0";

	private AudioSource audiosource;

	/// <summary>
	/// Set once a chain reaches its last line; when that line's timer ends, Update returns to
	/// firstDialogData or ends the conversation.
	/// </summary>
	private bool finished;

	private Action onFinished;

	/// <summary>
	/// Index within firstDialogData of the top-level choice being played, or -1 when none is
	/// recorded.
	/// </summary>
	private int firstChildSelect = -1;

	/// <summary>
	/// True while no conversation runs; Update returns at once.
	/// </summary>
	private bool endOfTree = true;

	public void Initialize()
	{
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Initialize();
		// With no dialog text for this level, the component disables itself and Update never runs.
		if (string.IsNullOrEmpty(ResourcesManager.LoadText("Dialogs/" + Application.loadedLevelName)))
		{
			base.enabled = false;
			return;
		}
		string text = string.Empty;
		JSONClass dialogs = null;
		JSONArray entries = null;
		curLanguageKey = "0";
		rtl = true;
		labelColor = new Color(1f, 1f, 1f, 1f);
		font = ResourcesManager.LoadFont("B Yekan_p30download.com");
		guiStyle = new GUIStyle();
		guiStyle.font = font;
		if (DialogData.LanguageNameList.Count == 0)
		{
			// The resource holds two JSON arrays separated by '|': language names first, then
			// language IDs. The lists are static and are filled only once.
			text = ResourcesManager.LoadText("Dialogs/LanguageInfos");
			string[] languageInfos = text.Split('|');
			JSONArray languages = JSON.Parse(languageInfos[0]) as JSONArray;
			for (int i = 0; i < languages.Count; i++)
			{
				DialogData.LanguageNameList.Add(languages[i]);
			}
			languages = (JSON.Parse(languageInfos[1]) as JSONArray);
			for (int j = 0; j < languages.Count; j++)
			{
				DialogData.LanguageIdList.Add(languages[j]);
			}
		}
		if (infoList.Count == 0)
		{
			text = ResourcesManager.LoadText("Dialogs/CharInfos");
			entries = (JSON.Parse(text) as JSONArray);
			for (int k = 0; k < entries.Count; k++)
			{
				DialogInfo dialogInfo = new DialogInfo(entries[k]);
				infoList.Add(dialogInfo.ID, dialogInfo);
			}
		}
		List<DialogInfo> list = new List<DialogInfo>(infoList.Values);
		characters.Clear();
		for (int l = 0; l < infoList.Count; l++)
		{
			Transform characterTransform = Identity.GetObject<Transform>(list[l].Name, true);
			if (characterTransform != null)
			{
				characters.Add(list[l].ID, characterTransform);
			}
		}
		dialogList.Clear();
		// The scene text is a JSON object of dialog arrays, then '|', then an array of the keys to
		// read from that object.
		text = ResourcesManager.LoadText("Dialogs/" + Application.loadedLevelName);
		JSONArray dialogKeys = JSON.Parse(text.Split('|')[1]).AsArray;
		text = text.Split('|')[0];
		dialogs = JSON.Parse(text).AsObject;
		multiDialogList.Clear();
		for (int n = 0; n < dialogKeys.Count; n++)
		{
			entries = dialogs[dialogKeys[n]].AsArray;
			// A new dictionary is created for each key so that every multiDialogList entry keeps
			// its own nodes; dialogList ends up as the last set until Play replaces it.
			dialogList = new Dictionary<int, DialogData>();
			for (int j = 0; j < entries.Count; j++)
			{
				DialogData dialogData = new DialogData(entries[j]);
				// The "0" text and the "Key" text are converted once at load: U+200C is replaced
				// first, then NBidi reorders the logical string into visual display order.
				dialogData["0"].Value = FixNonWidthOptionalBreak(dialogData["0"].Value);
				dialogData["0"].Value = NBidi.NBidi.LogicalToVisual(dialogData["0"].Value);
				dialogData["Key"].Value = FixNonWidthOptionalBreak(dialogData["Key"].Value);
				dialogData["Key"].Value = NBidi.NBidi.LogicalToVisual(dialogData["Key"].Value);
				dialogList.Add(dialogData.ID, dialogData);
			}
			multiDialogList.Add(dialogKeys[n].AsInt, dialogList);
		}
		dialogs = null;
		entries = null;
		GameObject dialogTextObject = new GameObject("DialogText");
		dialogText = dialogTextObject.AddComponent<GUIOutlinedText>();
		dialogText.pixelOffset = Vector2.zero;
		GameObject dialogAudioObject = new GameObject("DialogAudio");
		audiosource = dialogAudioObject.AddComponent<AudioSource>();
		audiosource.clip = null;
		audiosource.loop = false;
		audiosource.enabled = false;
		if (!isTreeDialogCreate)
		{
			playerInfo = infoList[1];
			MainTree = new GameObject("DialogTree");
			SpriteRenderer spriteRenderer = MainTree.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = ResourcesManager.LoadSprite("DialogSystem/dialog_tree");
			Sprite[] lightSprites = ResourcesManager.LoadMultiSprite("DialogSystem/dialog_lights");
			// Each choice is a block with a collider that calls BlockInputUp, a light sprite that
			// starts fully transparent, and a GUIText label. Positions are set while MainTree is
			// still at the origin with unit scale, so they become the layout that later moves and
			// scales with it.
			GameObject block1 = new GameObject("Block1");
			block1.transform.parent = MainTree.transform;
			DialogTreeButton treeButton1 = block1.AddComponent<DialogTreeButton>();
			block1.transform.position = new Vector3(4.604f, 3.384f, 0f);
			treeButton1.Collider = block1.AddComponent<BoxCollider>();
			treeButton1.Collider.size = new Vector3(5.3f, 1f, 1f);
			treeButton1.InputUp = BlockInputUp;
			button1 = treeButton1;
			GameObject light1 = new GameObject("Light1");
			light1.transform.parent = MainTree.transform;
			light1.transform.position = new Vector3(8.23f, 3.659f, 0f);
			spriteRenderer = light1.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = lightSprites[0];
			spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
			treeButton1.LightSprite = spriteRenderer;
			labels = new GameObject("Labels");
			labels.transform.position = Vector3.zero;
			GameObject text1Object = new GameObject("Text1");
			text1Object.transform.parent = labels.transform;
			text1Object.transform.position = Vector3.zero;
			text1 = text1Object.AddComponent<GUIText>();
			text1.anchor = TextAnchor.MiddleCenter;
			text1.alignment = TextAlignment.Center;
			// Label pixel offsets follow the block's screen position; Update recomputes them every
			// frame while the tree is shown.
			SetLabelScreenPosition(block1.transform.position, text1);
			GameObject block2 = new GameObject("Block2");
			block2.transform.parent = MainTree.transform;
			DialogTreeButton treeButton2 = block2.AddComponent<DialogTreeButton>();
			block2.transform.position = new Vector3(4.759f, 1.134f, 0f);
			treeButton2.Collider = block2.AddComponent<BoxCollider>();
			treeButton2.Collider.size = new Vector3(5.3f, 1f, 1f);
			treeButton2.InputUp = BlockInputUp;
			button2 = treeButton2;
			GameObject light2 = new GameObject("Light2");
			light2.transform.parent = MainTree.transform;
			light2.transform.position = new Vector3(8.212f, 0.732f, 0f);
			spriteRenderer = light2.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = lightSprites[1];
			spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
			treeButton2.LightSprite = spriteRenderer;
			GameObject text2Object = new GameObject("Text2");
			text2Object.transform.parent = labels.transform;
			text2Object.transform.position = Vector3.zero;
			text2 = text2Object.AddComponent<GUIText>();
			text2.anchor = TextAnchor.MiddleCenter;
			text2.alignment = TextAlignment.Center;
			SetLabelScreenPosition(block2.transform.position, text2);
			GameObject block3 = new GameObject("Block3");
			block3.transform.parent = MainTree.transform;
			DialogTreeButton treeButton3 = block3.AddComponent<DialogTreeButton>();
			block3.transform.position = new Vector3(4.673f, -0.876f, 0f);
			treeButton3.Collider = block3.AddComponent<BoxCollider>();
			treeButton3.Collider.size = new Vector3(5.9f, 1.3f, 1f);
			treeButton3.InputUp = BlockInputUp;
			button3 = treeButton3;
			GameObject light3 = new GameObject("Light3");
			light3.transform.parent = MainTree.transform;
			light3.transform.position = new Vector3(7.976f, -0.935f, 0f);
			spriteRenderer = light3.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = lightSprites[2];
			spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
			treeButton3.LightSprite = spriteRenderer;
			GameObject text3Object = new GameObject("Text3");
			text3Object.transform.parent = labels.transform;
			text3Object.transform.position = Vector3.zero;
			text3 = text3Object.AddComponent<GUIText>();
			text3.anchor = TextAnchor.MiddleCenter;
			text3.alignment = TextAlignment.Center;
			SetLabelScreenPosition(block3.transform.position, text3);
			GameObject block4 = new GameObject("Block4");
			block4.transform.parent = MainTree.transform;
			DialogTreeButton treeButton4 = block4.AddComponent<DialogTreeButton>();
			block4.transform.position = new Vector3(4.553f, -3.281f, 0f);
			treeButton4.Collider = block4.AddComponent<BoxCollider>();
			treeButton4.Collider.size = new Vector3(5.7f, 1.3f, 1f);
			treeButton4.InputUp = BlockInputUp;
			button4 = treeButton4;
			GameObject light4 = new GameObject("Light4");
			light4.transform.parent = MainTree.transform;
			light4.transform.position = new Vector3(8.001f, -3.595f, 0f);
			spriteRenderer = light4.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = lightSprites[3];
			spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
			treeButton4.LightSprite = spriteRenderer;
			GameObject text4Object = new GameObject("Text4");
			text4Object.transform.parent = labels.transform;
			text4Object.transform.position = Vector3.zero;
			text4 = text4Object.AddComponent<GUIText>();
			text4.anchor = TextAnchor.MiddleCenter;
			text4.alignment = TextAlignment.Center;
			SetLabelScreenPosition(block4.transform.position, text4);
			GameObject closeObject = new GameObject("Close");
			spriteRenderer = closeObject.AddComponent<SpriteRenderer>();
			spriteRenderer.sprite = ResourcesManager.LoadSprite("DialogSystem/dialog_close");
			closeObject.transform.parent = MainTree.transform;
			DialogTreeButton closeButton = closeObject.AddComponent<DialogTreeButton>();
			closeObject.transform.position = new Vector3(3.67f, -4.77f, 0f);
			closeButton.Collider = closeObject.AddComponent<BoxCollider>();
			closeButton.Collider.size = new Vector3(5.99f, 1.54f, 1f);
			closeButton.Collider.center = new Vector3(0.87f, -1.18f, 0f);
			// The close button ends the whole conversation through CloseDialog, not just the
			// current branch.
			closeButton.InputUp = CloseDialog;
			text4.font = (text3.font = (text2.font = (text1.font = font)));
			text4.color = (text3.color = (text2.color = (text1.color = labelColor)));
			MainTree.transform.position = new Vector3(0f, 0f, 0f);
			MainTree.transform.localScale = new Vector3(2f, 2f, 1f);
			// The tree, the labels and the dialog text all start hidden.
			ShowHideTree(false, true);
			MainTree.SetActive(false);
			labels.SetActive(false);
			isTreeDialogCreate = true;
		}
		skipButton = new GameObject("SkipButton");
		SpriteRenderer skipRenderer = skipButton.AddComponent<SpriteRenderer>();
		skipRenderer.sprite = ResourcesManager.LoadSprite("Comic/skip_button");
		skipButton.AddComponent<BoxCollider>();
		skipButton.transform.localScale = new Vector3(4f, 4f, 1f);
		skipButton.gameObject.SetActive(false);
		skipButton.transform.parent = MonoBehaviourInstance<CameraController>.Instance.transform;
		// On pause the text visibility is saved, the text is hidden and audio pauses. On resume
		// the text is restored, and audio resumes only if the text was visible.
		Messenger.AddListener(Constants.Game_Paused, delegate
		{
			if (dialogText != null)
			{
				isShowDialogText = dialogText.enabled;
				dialogText.enabled = false;
				audiosource.Pause();
			}
		});
		Messenger.AddListener(Constants.Game_Played, delegate
		{
			if (dialogText != null)
			{
				dialogText.enabled = isShowDialogText;
				if (isShowDialogText)
				{
					audiosource.Play();
				}
			}
		});
	}

	private void SetLabelScreenPosition(Vector3 BlockPosition, GUIText Text)
	{
		// Converts a world position to screen pixels; a GUIText positioned at the origin is placed
		// by its pixelOffset alone.
		Vector3 screenPosition = CameraController.Camera.WorldToScreenPoint(BlockPosition);
		Text.pixelOffset = new Vector2(screenPosition.x, screenPosition.y);
	}

	private void SetDialogText(DialogData DD, DialogInfo DI)
	{
		if (!dialogText.enabled)
		{
			dialogText.enabled = true;
		}
		dialogText.anchor = TextAnchor.MiddleCenter;
		// Font size scales with screen width against 1280 using integer arithmetic: FontSize 20 on
		// a 1920-wide screen gives 20*1920/1280 = 30.
		dialogText.fontSize = DD.FontSize * Screen.width / 1280;
		dialogText.fontStyle = FontStyle.Normal;
		if (DD.FontBold)
		{
			dialogText.fontStyle = FontStyle.Bold;
		}
		Color color = DI.Color;
		// Forces the text opaque, because DialogInfo.Color always returns alpha 0.5.
		color.a = 1f;
		dialogText.color = color;
		dialogText.text = DD[curLanguageKey].Value;
		// guiStyle copies the displayed size and style so that CalcSize measures the text as it
		// will be drawn.
		guiStyle.fontSize = dialogText.fontSize;
		guiStyle.fontStyle = dialogText.fontStyle;
		// Height in world units above the character's position where the text is anchored; one
		// named character uses 27 instead of 17.
		float headHeight = 17f;
		if (DI.Name == "Mamali")
		{
			headHeight = 27f;
		}
		Vector3 viewportPosition = CameraController.Camera.WorldToViewportPoint(characters[DI.ID].position + new Vector3(0f, headHeight, 0f));
		Vector3 screenPosition = CameraController.Camera.WorldToScreenPoint(characters[DI.ID].position + new Vector3(0f, headHeight, 0f));
		Vector2 textSize = guiStyle.CalcSize(new GUIContent(dialogText.text));
		// Keeps the centred text on screen with a 10-pixel margin. On a 1280-wide screen, a
		// 400-pixel-wide text for a speaker at x=100 would start at -100, so its centre moves to
		// 210.
		if (screenPosition.x - textSize.x / 2f < 0f)
		{
			screenPosition.x = textSize.x / 2f + 10f;
			viewportPosition = CameraController.Camera.ScreenToViewportPoint(screenPosition);
		}
		else if (screenPosition.x + textSize.x / 2f > Screen.width)
		{
			screenPosition.x = Screen.width - textSize.x / 2f - 10f;
			viewportPosition = CameraController.Camera.ScreenToViewportPoint(screenPosition);
		}
		// The text transform takes viewport coordinates (0 to 1), not world coordinates.
		dialogText.transform.position = viewportPosition;
	}

	private void ShowDialogText()
	{
		// No chain in progress: show curDialogData itself. An InfoID of -1 means the node has no
		// speaker line to show.
		if (ansDialogData == null)
		{
			if (curDialogData.InfoID > -1)
			{
				DialogInfo dialogInfo = infoList[curDialogData.InfoID];
				SetDialogText(curDialogData, dialogInfo);
				charName = dialogInfo.Name;
				// The scene receives "<name>DialogStart"; Update later sends the matching
				// "<name>DialogEnd".
				MonoBehaviourInstance<GameController>.Instance.Scene.SendMessage(charName + D_Start, SendMessageOptions.DontRequireReceiver);
			}
			// When the node links to an Answer, that answer is queued and the timer starts with
			// this line's TimeLine. An AudioTime of -1 means no audio; otherwise the shared clip
			// seeks to that offset.
			if (curDialogData.Answer > -1)
			{
				ansDialogData = dialogList[curDialogData.Answer];
				showTextFrame = curDialogData.TimeLine;
				if (curDialogData.AudioTime > -1f)
				{
					audiosource.time = curDialogData.AudioTime;
					audiosource.Play();
				}
				DialogInfo answerInfo = infoList[ansDialogData.InfoID];
				nextCharName = answerInfo.Name;
			}
			else
			{
				// A node without an Answer hands over to ShowDialogTree, which ends the chain or
				// offers choices.
				ansDialogData = null;
				nextCharName = "Player";
				ShowDialogTree();
			}
		}
		else
		{
			// Chain in progress: show the queued line, then queue the next one. For A→B→C, the
			// calls show A (queue B), then B (queue C), then C; C has no Answer, so ShowDialogTree
			// marks the chain finished and times C.
			DialogInfo answerInfo = infoList[ansDialogData.InfoID];
			SetDialogText(ansDialogData, answerInfo);
			charName = answerInfo.Name;
			MonoBehaviourInstance<GameController>.Instance.Scene.SendMessage(charName + D_Start, SendMessageOptions.DontRequireReceiver);
			if (ansDialogData.Answer > -1)
			{
				showTextFrame = ansDialogData.TimeLine;
				if (ansDialogData.AudioTime > -1f)
				{
					audiosource.time = ansDialogData.AudioTime;
					audiosource.Play();
				}
				ansDialogData = dialogList[ansDialogData.Answer];
				DialogInfo nextAnswerInfo = infoList[ansDialogData.InfoID];
				nextCharName = nextAnswerInfo.Name;
			}
			else
			{
				nextCharName = "Player";
				ShowDialogTree();
			}
		}
	}

	public void ShowDialogTree()
	{
		// A pending ansDialogData here means its line is the last one of the chain: time it, mark
		// finished and clear the chain.
		if (ansDialogData != null)
		{
			finished = true;
			showTextFrame = ansDialogData.TimeLine;
			if (ansDialogData.AudioTime > -1f)
			{
				audiosource.time = ansDialogData.AudioTime;
				audiosource.Play();
			}
			ansDialogData = null;
		}
		else if (curDialogData.ChildCount <= 0)
		{
			finished = true;
			showTextFrame = curDialogData.TimeLine;
			if (curDialogData.AudioTime > -1f)
			{
				audiosource.time = curDialogData.AudioTime;
				audiosource.Play();
			}
		}
		else
		{
			// Choices: audio stops and the text is hidden while the tree is up. Only the first
			// four children get buttons; curDialogData[i] is used as the ID of child i.
			audiosource.Stop();
			if (!MainTree.activeInHierarchy)
			{
				ShowHideTree(true, true);
			}
			dialogText.enabled = false;
			if (curDialogData.ChildCount >= 1)
			{
				// A non-empty "Key" text becomes the short label; otherwise the label falls back
				// to the line itself in the current language.
				if (dialogList[curDialogData[0]]["Key"] != string.Empty)
				{
					text1.text = dialogList[curDialogData[0]]["Key"];
				}
				else
				{
					text1.text = dialogList[curDialogData[0]][curLanguageKey];
				}
				button1.DialogID = dialogList[curDialogData[0]].ID;
			}
			if (curDialogData.ChildCount >= 2)
			{
				if (dialogList[curDialogData[1]]["Key"] != string.Empty)
				{
					text2.text = dialogList[curDialogData[1]]["Key"];
				}
				else
				{
					text2.text = dialogList[curDialogData[1]][curLanguageKey];
				}
				button2.DialogID = dialogList[curDialogData[1]].ID;
			}
			if (curDialogData.ChildCount >= 3)
			{
				if (dialogList[curDialogData[2]]["Key"] != string.Empty)
				{
					text3.text = dialogList[curDialogData[2]]["Key"];
				}
				else
				{
					text3.text = dialogList[curDialogData[2]][curLanguageKey];
				}
				button3.DialogID = dialogList[curDialogData[2]].ID;
			}
			if (curDialogData.ChildCount >= 4)
			{
				if (dialogList[curDialogData[3]]["Key"] != string.Empty)
				{
					text4.text = dialogList[curDialogData[3]]["Key"];
				}
				else
				{
					text4.text = dialogList[curDialogData[3]][curLanguageKey];
				}
				button4.DialogID = dialogList[curDialogData[3]].ID;
			}
		}
	}

	private void ShowHideTree(bool Show, bool InfluenceDialogText = true)
	{
		// Places the tree 50 pixels from the left edge, centred vertically, and 2 units beyond the
		// camera's z.
		Vector3 position = CameraController.Camera.ScreenToWorldPoint(new Vector3(50f, Screen.height / 2, 0f));
		position.z = CameraController.Camera.transform.position.z + 2f;
		MainTree.transform.position = position;
		MainTree.SetActive(Show);
		labels.SetActive(Show);
		// Passing false for InfluenceDialogText leaves the text visibility unchanged.
		if (InfluenceDialogText && dialogText != null)
		{
			dialogText.enabled = Show;
		}
		showTree = Show;
	}

	private void BlockInputUp(DialogTreeButton Sender)
	{
		// Cleared buttons carry -1 and are ignored.
		if (Sender.DialogID >= 0)
		{
			// Only the first pick after returning to firstDialogData is recorded; picks deeper in
			// the branch keep the top-level index that Update later removes.
			if (firstChildSelect == -1)
			{
				for (int i = 0; i < firstDialogData.ChildCount; i++)
				{
					if (firstDialogData[i] == Sender.DialogID)
					{
						firstChildSelect = i;
						break;
					}
				}
			}
			curDialogData = dialogList[Sender.DialogID];
			// All buttons and labels are cleared so that stale choices cannot be picked again.
			button4.DialogID = (button3.DialogID = (button2.DialogID = (button1.DialogID = -1)));
			text4.text = (text3.text = (text2.text = (text1.text = string.Empty)));
			Messenger.Broadcast("EnterDialogTree", false);
			ShowDialogText();
			// The tree is hidden without touching the text, and the text is then forced on for the
			// chosen line.
			ShowHideTree(false, false);
			dialogText.enabled = true;
		}
	}

	private void CloseDialog(DialogTreeButton Sender)
	{
		// Performs the same shutdown as Update's final branch, but it can run at any point in a
		// conversation.
		ShowHideTree(false, true);
		skipButton.gameObject.SetActive(false);
		InputManager.SetAllowAll(true);
		endOfTree = true;
		MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = false;
		MonoBehaviourInstance<HintSystem>.Instance.IsLock = false;
		audiosource.Stop();
		audiosource.enabled = false;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	public void Play(int Key, Transform Target, bool ChangeTargetDirection = true, Action OnFinished = null)
	{
		// Mathf.Sign returns 1 for zero, so the player faces right when the two x positions are
		// equal. With the target at x=5 and the player at x=2, the player gets 1 and the target
		// -1, so they face each other.
		int direction = (int)Mathf.Sign(Target.position.x - GameController.Player.transform.position.x);
		GameController.Player.Movement.Direction = direction;
		if (ChangeTargetDirection)
		{
			Target.GetComponent<AnimationController>().Direction = -direction;
		}
		Play(Key, OnFinished);
	}

	public void Play(int DialogKey, Action OnFinished = null)
	{
		// Player input, the monologue system and the hint system stay locked until the
		// conversation ends or is closed.
		InputManager.SetAllowAll(false);
		finished = false;
		onFinished = OnFinished;
		endOfTree = false;
		dialogText.font = font;
		dialogList = multiDialogList[DialogKey];
		MonoBehaviourSingleton<MonolougeSystem>.Instance.Stop();
		MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = true;
		MonoBehaviourInstance<HintSystem>.Instance.IsLock = true;
		if (MonoBehaviourSingleton<SoundSystem>.Instance.PlayDialogAllow)
		{
			audiosource.enabled = true;
			// Each dialog key has one clip named after the level and the key; lines seek into it
			// by AudioTime.
			audiosource.clip = ResourcesManager.LoadAudio("Dialogs/" + Application.loadedLevelName + DialogKey);
		}
		// The skip button sits at (1220, 70) on a 1280x768 layout scaled to the screen; on
		// 1920x1080 that is (1830, 98.4). It is then moved to half a unit beyond the camera's z.
		float x = 1220 * Screen.width / 1280f;
		Vector3 position = new Vector2(x, 70 * Screen.height / 768f);
		skipButton.transform.position = CameraController.Camera.ScreenToWorldPoint(position);
		position = skipButton.transform.position;
		position.z = MonoBehaviourInstance<CameraController>.Instance.transform.position.z + 0.5f;
		skipButton.transform.position = position;
		skipButton.gameObject.SetActive(true);
		// Every set starts at the node with ID 0; when it has no children, the method returns with
		// nothing shown.
		curDialogData = dialogList[0];
		if (curDialogData.ChildCount <= 0)
		{
			return;
		}
		DialogData dialogData = dialogList[curDialogData[0]];
		DialogInfo dialogInfo = infoList[dialogData.InfoID];
		// A first child spoken by a non-player, or a single child of any kind, is played directly
		// and becomes the return point. Otherwise the root itself is the return point, and its
		// children are offered as choices.
		if (!dialogInfo.IsPlayer)
		{
			firstDialogData = dialogData;
			curDialogData = dialogData;
			ShowDialogText();
		}
		else if (curDialogData.ChildCount < 2)
		{
			curDialogData = dialogData;
			firstDialogData = curDialogData;
			ShowDialogText();
		}
		else
		{
			firstDialogData = curDialogData;
			ShowDialogTree();
		}
	}

	private void Update()
	{
		if (endOfTree)
		{
			return;
		}
		if (showTree)
		{
			// The labels are re-projected every frame so that they stay on their blocks if the
			// camera moves.
			SetLabelScreenPosition(button1.transform.position, text1);
			SetLabelScreenPosition(button2.transform.position, text2);
			SetLabelScreenPosition(button3.transform.position, text3);
			SetLabelScreenPosition(button4.transform.position, text4);
		}
		if (showTextFrame >= 0f)
		{
			bool skipPressed = false;
			// A touch released on the skip button ends the current line at once.
			if (InputManager.IsThereTouchUp && MonoBehaviourSingleton<InputRay>.Instance.Transform == skipButton.transform)
			{
				skipPressed = true;
			}
			showTextFrame -= Time.deltaTime;
			if (skipPressed || showTextFrame <= 0f)
			{
				showTextFrame = -1f;
				// The ending speaker's message also carries the next speaker's name ("Player"
				// before choices) as its argument.
				MonoBehaviourInstance<GameController>.Instance.Scene.SendMessage(charName + D_End, nextCharName, SendMessageOptions.DontRequireReceiver);
				if (finished)
				{
					if (firstDialogData != null && firstDialogData.ChildCount > 0)
					{
						// The played top-level choice is removed, and the hub's own line is
						// blanked so that reshowing it repeats nothing. If that removes the last
						// child, ShowDialogText reaches ShowDialogTree with no children and marks
						// the chain finished again; the next timeout then takes the shutdown
						// branch.
						JSONNode nodeChild = firstDialogData.GetNodeChild(firstChildSelect);
						firstChildSelect = -1;
						firstDialogData.RemoveChild(nodeChild);
						firstDialogData[curLanguageKey].Value = string.Empty;
						curDialogData = firstDialogData;
						finished = false;
						Messenger.Broadcast("EndOfDialogTree", false);
						ShowDialogText();
						if (firstDialogData.ChildCount > 0)
						{
							// The tree reappears without hiding the text, offering the remaining
							// top-level choices.
							ShowHideTree(true, false);
						}
						skipButton.gameObject.SetActive(true);
					}
					else
					{
						// No top-level choices remain, so the conversation shuts down and the
						// callback runs last.
						ShowHideTree(false, true);
						InputManager.SetAllowAll(true);
						endOfTree = true;
						MonoBehaviourSingleton<MonolougeSystem>.Instance.IsLock = false;
						MonoBehaviourInstance<HintSystem>.Instance.IsLock = false;
						audiosource.Stop();
						audiosource.enabled = false;
						skipButton.gameObject.SetActive(false);
						if (onFinished != null)
						{
							onFinished();
						}
					}
				}
				else
				{
					// The chain is not finished, so the next queued line is shown.
					ShowDialogText();
				}
			}
		}
	}

	public static string FixNonWidthOptionalBreak(string Text)
	{
		// Each U+200C is swapped one-for-one for U+009D, so the length never changes and the index
		// stays valid while the loop runs.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(Text);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			if (stringBuilder[i] == '\u200C')
			{
				stringBuilder.Remove(i, 1);
				stringBuilder.Insert(i, '\u009d');
			}
		}
		return stringBuilder.ToString();
	}
}
