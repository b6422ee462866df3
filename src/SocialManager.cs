/*
 * Forwards social buttons to FacebookInGame for login and feed sharing, and posts a fixed hashtag
 * and page link through the Diffusion component. Start sets Diffusion's event receiver to
 * Diffusion's own object. The completion and cancel handlers send share statistics.
 */
using UnityEngine;
using Facebook.Unity;
using PlayFab.ClientModels;

public class SocialManager : MonoBehaviour {
	public Diffusion diffusion;

	void Start () {
		diffusion.eventReceiver = diffusion.gameObject;
	}

    public void FacebookConnect() {
        FacebookInGame.Instance.Login ();
    }

    public void FeedShare(){
        FacebookInGame.Instance.FeedShare();
    }

    public void PostToFacebook() 
	{
        diffusion.PostToFacebook ("#FancyCakes", "https://www.facebook.com/fancycakesgame/");
	}

	private void OnCompleted(DiffusionPlatform platform)
	{
		Debug.Log("SHARE: Thanks for sharing on " + platform.ToString());
        // Any completed share is counted as a non-connected share, whatever the platform.
        Statistic.Instance.SendShareNonConnected ();
        if (platform == DiffusionPlatform.Facebook) {
        }
	}

	private void OnCancelled()
	{
		Debug.Log("SHARE: User cancelled!");
        Statistic.Instance.SendShareCancel ();
	}
}
