using UnityEngine;

using GameElement;

public class ReDrawObject : MonoBehaviour {

	private UnityEngine.UI.Image image;
	// Use this for initialization
	void Start () {
		image = GetComponent<UnityEngine.UI.Image> ();

		if (image != null) {
			image.SetAllDirty ();
		}
	}

	// Update is called once per frame
	void Update () {
		// Marks the image fully dirty every frame, so it is rebuilt each frame.
		if (image != null) {
			image.SetAllDirty ();
		}	
	}
}
