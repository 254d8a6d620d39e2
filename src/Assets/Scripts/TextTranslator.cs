/*
 * On Start, sets the TextMesh to font size 20. The text is fixed by DialogManager and then
 * reordered from logical to visual order with NBidi.
 */
using UnityEngine;
 
#region TextTranslator
         
public class TextTranslator : MonoBehaviour {
     
    public string text;
    public TextMesh _textmesh;
     
    void Start() {
		_textmesh.fontSize = 20;
        _textmesh.text = NBidi.NBidi.LogicalToVisual(DialogManager.FixNonWidthOptionalBreak(text));
    }
     
    void Update() {
	
	}
}

#endregion /TextTranslator
