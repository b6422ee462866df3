/*
 * Renders a camera into an offscreen texture and saves the result as a PNG under persistent data.
 * TakePhoto only activates the object, sets a flag and returns the file path. The capture happens
 * in the next LateUpdate, which then deactivates the object, so the file is not written yet when
 * the path comes back. TakeCakePhoto captures at once, after putting one gallery cake's sprite
 * into the Cake image. TakeAllCakesPhoto runs it for every gallery cake.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class CameraScreenShot : MonoBehaviour {
	public Camera camera;
	bool takePhoto = false;
	public Image Cake;
	private string photoName = "sharePhoto.png";

	[HideInInspector]
	public int resWidth = 972; 
	[HideInInspector]
	public int resHeight = 510;
	private string path = string.Empty;

	private void OnEnable()
	{
	}

	public string TakePhoto()
	{
		gameObject.SetActive (true);
		takePhoto = true;
		path = Path.Combine(UnityEngine.Application.persistentDataPath, photoName);

		return path;
	}

	void LateUpdate()
	{
		if (takePhoto) {
			// The render texture uses a 24-bit depth buffer, and it matches the readback size, for
			// example 972 by 510.
			RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
			camera.targetTexture = rt;
			Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
			camera.Render();
			RenderTexture.active = rt;
			// ReadPixels copies from RenderTexture.active, which is why that is set just before
			// this call.
			screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
			camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy(screenShot);
			File.WriteAllBytes(path, bytes);

			Debug.Log("Took screenshot path: " + path);
			gameObject.SetActive (false);
			takePhoto = false;
		}
	}

	public void TakeAllCakesPhoto()
	{
		gameObject.SetActive (true);

		for (int i = 0; i < GameCore.uiManager.galleryView.galleryCakes.Count; i++) {
			TakeCakePhoto (i);
		}

		gameObject.SetActive (false);
		takePhoto = false;
	}

	public void TakeCakePhoto(int num)
	{
		Cake.sprite = GameCore.uiManager.galleryView.galleryCakes [num].CakeImage.sprite;
		// File numbers start at 1, so index 0 writes share_cake_1.png.
		path = Path.Combine(UnityEngine.Application.persistentDataPath, "share_cake_" + (num+1) + ".png");

		RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
		camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		camera.Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);
		byte[] bytes = screenShot.EncodeToPNG();
		Destroy(screenShot);
		File.WriteAllBytes(path, bytes);
	}
}
