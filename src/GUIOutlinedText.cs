/*
 * Draws text with a black outline one pixel wide. The main GUIText and four child copies are
 * created on first access through Main. Every property setter writes the main text, then Sync
 * copies its settings to the copies, so Sync always runs after the outlines exist.
 */
using UnityEngine;

internal class GUIOutlinedText : MonoBehaviour
{
	private static readonly Vector2[] OutlineOffsets = new Vector2[]
	{
		new Vector2(-1f, 0f),
		new Vector2(1f, 0f),
		new Vector2(0f, -1f),
		new Vector2(0f, 1f)
	};

	private GUIText main;

	private GUIText[] outlines;

	private GUIText Main
	{
		get
		{
			if (main == null)
			{
				main = gameObject.AddComponent<GUIText>();
				outlines = new GUIText[OutlineOffsets.Length];
				for (int i = 0; i < outlines.Length; i++)
				{
					GameObject outline = new GameObject("Outline" + i);
					outline.transform.parent = transform;
					outline.transform.localPosition = new Vector3(0f, 0f, -1f);
					outlines[i] = outline.AddComponent<GUIText>();
				}
			}
			return main;
		}
	}

	public new bool enabled
	{
		get { return Main.enabled; }
		set { Main.enabled = value; Sync(); }
	}

	public string text
	{
		get { return Main.text; }
		set { Main.text = value; Sync(); }
	}

	public Font font
	{
		get { return Main.font; }
		set { Main.font = value; Sync(); }
	}

	public int fontSize
	{
		get { return Main.fontSize; }
		set { Main.fontSize = value; Sync(); }
	}

	public FontStyle fontStyle
	{
		get { return Main.fontStyle; }
		set { Main.fontStyle = value; Sync(); }
	}

	public Color color
	{
		get { return Main.color; }
		set { Main.color = value; Sync(); }
	}

	public TextAnchor anchor
	{
		get { return Main.anchor; }
		set { Main.anchor = value; Sync(); }
	}

	public Vector2 pixelOffset
	{
		get { return Main.pixelOffset; }
		set { Main.pixelOffset = value; Sync(); }
	}

	// The outline copies sit one pixel around the main text, in black, behind it.
	private void Sync()
	{
		for (int i = 0; i < outlines.Length; i++)
		{
			GUIText outline = outlines[i];
			outline.enabled = main.enabled;
			outline.text = main.text;
			outline.font = main.font;
			outline.fontSize = main.fontSize;
			outline.fontStyle = main.fontStyle;
			outline.anchor = main.anchor;
			// Alignment is copied even though no setter here changes it, so the copies follow
			// whatever Main holds.
			outline.alignment = main.alignment;
			// For example, a pixelOffset of (10, 5) gives copies at (9, 5), (11, 5), (10, 4) and
			// (10, 6).
			outline.pixelOffset = main.pixelOffset + OutlineOffsets[i];
			// Only the alpha follows the main colour, so fading the text also fades its outline.
			outline.color = new Color(0f, 0f, 0f, main.color.a);
		}
	}
}
