/*
 * Mirrors this object's TextMesh onto four assigned child TextMeshes. Initiate copies the font
 * size once, and Update copies the text whenever it changes.
 */
using UnityEngine;

public class FontStrock : MonoBehaviour
{
    TextMesh[] texts;

    /// <summary>
    /// place the 4 strock children here
    /// </summary>
    public TextMesh text1;
    public TextMesh text2;
    public TextMesh text3;
    public TextMesh text4;

    TextMesh _text;

    void Start()
    {
        // Initiate is scheduled through Invoke with zero delay rather than called directly.
        Invoke("Initiate", 0);
    }
    public void Initiate()
    {
        texts = new TextMesh[4];
        texts[0] = text1;
        texts[1] = text2;
        texts[2] = text3;
        texts[3] = text4;
        _text = GetComponent<TextMesh>();
        texts[0].fontSize = _text.fontSize;
        texts[1].fontSize = _text.fontSize;
        texts[2].fontSize = _text.fontSize;
        texts[3].fontSize = _text.fontSize;

    }

    void Update()
    {
        // Only the first copy is compared, since all four are always written together.
        if (texts[0].text != _text.text)
        {
            for (byte i = 0; i < 4; i++)
            {
                texts[i].text = _text.text;
            }
        }

    }
}
