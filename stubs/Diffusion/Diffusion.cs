// Stand-in for the Diffusion native share plugin: PostToFacebook records the post in Diffusion.sent
// and tells eventReceiver it completed (OnCompleted with the platform).
using System.Collections.Generic;
using UnityEngine;

public enum DiffusionPlatform
{
	Facebook
}

public class Diffusion : MonoBehaviour
{
	public static readonly List<string> sent = new List<string>();

	public GameObject eventReceiver;

	public void PostToFacebook(string text, string url)
	{
		sent.Add("PostToFacebook " + text + " " + url);
		Debug.Log("Diffusion stand-in: " + sent[sent.Count - 1]);
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnCompleted", DiffusionPlatform.Facebook);
		}
	}
}
