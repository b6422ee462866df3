using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using System.Collections.Generic;
using PlayFab.ClientModels;
using Facebook.Unity;
using System;

[System.Serializable]
public class GalleryCake : MonoBehaviour {
    public Image CakeImage;
    public Image BackImage;
    public Cake cake;

    public void SetCake (Cake _new_cake)
    {
        cake = _new_cake;
        UpdateImages ();
    }

    public void SetCakeImage (Sprite _new_sprite) {
        CakeImage.sprite = _new_sprite;
    }

    public void UpdateImages () {
        if (cake.Layers.Count > 0)
            SetCakeImage (cake.Layers [cake.Layers.Count - 1]);
    }
}

public class GalleryView : MonoBehaviour
{
    public Animation animation;
    public ScrollRectSnap scrollRect;
    public RectTransform content;
    public GameObject mysteryCake;
    public List<GalleryCake> galleryCakes;
    public Text		CakeName;
    public GameObject buttonConnect;
    public Button   buttonShare;
    private int lastCakeNum;
    private int comleteCakeNum;

    public void SetVisible()
    {
        GameCore.uiManager.IsGalleryView = true;
        CancelInvoke("Hide");
        UpdateGallery();
        gameObject.SetActive(true);
        animation.PlayFromStart("ModalOpen");
    }

    public void SetInVisible(){
        animation.PlayFromEnd("ModalOpen");
        Invoke("Hide", animation["ModalOpen"].length);
    }

    public void Hide()
    {
        GameCore.uiManager.IsGalleryView = false;
        gameObject.SetActive(false);
    }

    public void UpdateGallery ()
    {
        float start_pos = 0;
        int user_cake_lvl = ProgressManager.save.maxCakeLevel < CakesManager.Instance.GetLayersNumber () ? ProgressManager.save.maxCakeLevel : CakesManager.Instance.GetLayersNumber ();
        lastCakeNum = CakesManager.Instance.GetCakeByLevel (user_cake_lvl).Number;
        CakeLayerType lastLayerType = CakesManager.Instance.GetLayerType (user_cake_lvl);
        comleteCakeNum = lastLayerType == CakeLayerType.last ? lastCakeNum : lastCakeNum - 1;
        if (comleteCakeNum < 0)
            comleteCakeNum = 0;
        for (int i = 0; i < galleryCakes.Count; i++) {
            galleryCakes [i].gameObject.SetActive (i < lastCakeNum);
            galleryCakes [i].UpdateImages ();
            if (i == lastCakeNum-1)
            {
                galleryCakes [i].SetCakeImage (CakesManager.Instance.GetSpriteByLevel (user_cake_lvl));
                start_pos = galleryCakes [0].GetComponent<RectTransform> ().anchoredPosition.x - galleryCakes [i].GetComponent<RectTransform> ().anchoredPosition.x;
                UpdateCakeName (i + 1);
                UpdateShareButton (i + 1);
            }
        }

        content.anchoredPosition = new Vector2 (start_pos, content.anchoredPosition.y);
    }

    public void UpdateCakeName(int _num)
    {
        Debug.Log ("UpdateCakeName _num="+_num+"/"+lastCakeNum);
        if (_num <= lastCakeNum)
            CakeName.text = ScriptLocalization.Get ("cake_name_" + _num);
        else
            CakeName.text = ScriptLocalization.Get ("cake_name_0");
    }

    public void UpdateShareButton(int _num){
        Debug.Log ("UpdateShareButton _num="+_num+"/"+comleteCakeNum);
        buttonConnect.SetActive (!FB.IsLoggedIn);
        buttonShare.gameObject.SetActive (FB.IsLoggedIn);
        buttonShare.interactable = _num <= comleteCakeNum;
    }

    public void OnShareClick(){
        int cakeNum = scrollRect.GetCurCakeNumber();
        if (cakeNum > comleteCakeNum)
            return;

        string my_market = string.Empty;
        #if UNITY_ANDROID
        my_market = "https://play.google.com/store/apps/details?id=" + ProgressManager.data.marketIdAndroid;
        #elif UNITY_IOS
        my_market = "https://itunes.apple.com/us/app/fancy-cakes/id" + ProgressManager.data.marketIdIOS;
		#endif

        FB.FeedShare(
            FacebookInGame.Instance.mySelf.id,
            new System.Uri(my_market),
            ScriptLocalization.Get ("gallery_share_text"),
            string.Empty, string.Empty,
            new System.Uri("https://cakes.example/fancy_cakes/facebook_canvas/share_cake_" + (cakeNum+1) + ".png"),
            string.Empty,
            OnShare);
    }

    public void OnShare(IShareResult result) {
        int cakeNum = scrollRect.GetCurCakeNumber();
        Debug.Log("OnShare " + result.RawResult);
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Statistic.Instance.SendShareCakeCancel();
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            Debug.Log("ShareLink success  with postID = " + result.PostId);
            Statistic.Instance.SendShareCakePost(cakeNum);
        }
        else
        {
            Debug.Log("ShareLink success!");
            Statistic.Instance.SendShareCakePost(cakeNum);
        }
    }

    public void AddNewCake (CakesManager _cakesManager)
    {
        if (galleryCakes.Count > 0) {
            GameObject galleryCake = galleryCakes [galleryCakes.Count - 1].gameObject;
            Vector3 galleryCakePos = galleryCakes [galleryCakes.Count - 1].transform.position;
            int cakeNum = galleryCakes.Count + 1;
            GameObject newGalleryCake = Instantiate (galleryCake, galleryCakePos, Quaternion.identity);
            newGalleryCake.transform.parent = galleryCake.transform.parent;
            newGalleryCake.name = "Cake (" + cakeNum + ")";
            GalleryCake galleryCakeScript = newGalleryCake.GetComponent<GalleryCake> ();
            galleryCakes.Add (galleryCakeScript);
            galleryCakeScript.cake = _cakesManager.GetCakeByNum (cakeNum);
            galleryCakeScript.GetComponent<RectTransform> ().localScale = new Vector3 (1.0f, 1.0f, 1.0f);
            galleryCakeScript.UpdateImages ();
            Debug.Log ("AddNewGalleryCake: " + cakeNum);
        }
    }

    public void RemoveLastCake ()
    {
        if (galleryCakes.Count > 1) {
            GalleryCake cake_for_remove = galleryCakes [galleryCakes.Count - 1];
            galleryCakes.Remove (cake_for_remove);
            DestroyImmediate (cake_for_remove.gameObject);
        }
    }

    public void UpdateAllCakes (CakesManager _cakesManager)
    {
        Debug.Log ("UpdateAllGalleryCakes - " + galleryCakes.Count + "/" + _cakesManager.Cakes.Count);
        if (galleryCakes.Count >= _cakesManager.Cakes.Count) {
            for (int i = 0; i < _cakesManager.Cakes.Count; i++) {
                galleryCakes [i].SetCake (_cakesManager.Cakes [i]);
            }
            int extra_cakes_count = galleryCakes.Count - _cakesManager.Cakes.Count;
            for (int i = 0; i < extra_cakes_count; i++) {
                RemoveLastCake ();
            }
        } else {
            for (int i = 0; i < galleryCakes.Count; i++) {
                galleryCakes [i].SetCake (_cakesManager.Cakes [i]);
            }
            int new_cakes_count = _cakesManager.Cakes.Count - galleryCakes.Count;
            for (int i = 0; i < new_cakes_count; i++) {
                AddNewCake (_cakesManager);
            }
            mysteryCake.transform.parent = transform;
            mysteryCake.transform.parent = content.transform;
        }
    }
}
