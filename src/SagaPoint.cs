/*
 * Shows one level marker on the saga map in one of three states and lists the friends standing at
 * it. UpdateState applies whatever state was assigned and takes the sprite from
 * SagaView.pointSprites at index 0, 1 or 2; only the enabled state accepts taps and blinks. A tap
 * hands the point to SagaView.OnPointPress. ClearFriends resets the slot counter and hides every
 * pane, and AddFriend then fills slots in order, ignoring extra friends once friends is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class SagaPoint : MonoBehaviour
{
	public SagaPointState state;
	public int number;
	public RectTransform rect;
	public Image Shine;
	public Image Point;
	public Text Level;
	public Animator animator;

	/// <summary>
	/// Next free friend slot; ClearFriends resets it to 0.
	/// </summary>
	private int friendNum;
    
    public Image[] friends;
    public GameObject[] friendsPanes;

	public void UpdateState ()
	{
		switch (state) {
		case SagaPointState.disable:
			SetDisableState ();
			break;
		case SagaPointState.enable:
			SetEnableState ();            
			break;
		case SagaPointState.passed:
			SetPassedState ();            
			break;
		}
	}

	public void SetDisableState ()
	{
		state = SagaPointState.disable;

		Point.raycastTarget = false;
		Point.sprite = GameCore.uiManager.sagaView.pointSprites [0];

		Level.gameObject.SetActive (false);

		animator.SetBool ("Blick", false);
	}

	public void SetEnableState ()
	{
		state = SagaPointState.enable;

		Point.raycastTarget = true;
		Point.sprite = GameCore.uiManager.sagaView.pointSprites [1];

		Level.gameObject.SetActive (true);

		animator.SetBool ("Blick", true);
	}

	public void SetPassedState ()
	{
		state = SagaPointState.passed;

		Point.raycastTarget = false;
		Point.sprite = GameCore.uiManager.sagaView.pointSprites [2];

		Level.gameObject.SetActive (true);

		animator.SetBool ("Blick", false);
	}

	public void OnPointPress ()
	{
		GameCore.uiManager.sagaView.OnPointPress (this);
	}

	public void ClearFriends ()
    {
		friendNum = 0;

		foreach (var pane in friendsPanes)
        {
			pane.SetActive (false);
		}
	}

    public void AddFriend (string _id)
    {
        if (friendNum < friends.Length)
        {
			friendsPanes[friendNum].SetActive (true);
            FacebookInGame.Instance.UpdatePicture (_id, friends [friendNum]);
            friendNum++;
        }
    }
}
