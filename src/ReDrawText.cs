using UnityEngine;

using GameElement;

public class ReDrawText : MonoBehaviour {

	private UnityEngine.UI.Text text;
	// Use this for initialization
	void Start () {
		text = GetComponent<UnityEngine.UI.Text> ();

		if (text != null) {
			text.SetAllDirty ();
		}
	}

	// Update is called once per frame
	void Update () {
		// Marks the text fully dirty every frame, forcing a rebuild each frame.
		if (text != null) {
			text.SetAllDirty ();
		}	
	}
}
