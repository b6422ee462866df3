/*
 * Draws one heart slot of the lives display from its state. UpdateState redraws whatever state is
 * stored, and each Set method both records the new state and toggles the empty and full images to
 * match. A restoring heart takes its fill fraction from LivesControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartItem : MonoBehaviour
{
    public HeartState state;
    public int number;
    public Image emptyHeart;
    public Image fullHeart;

    public void UpdateState()
    {
        switch (state)
        {
            case HeartState.empty:
                SetEmpty();
                break;
            case HeartState.restoring:
                // The fill is read from the shared restore progress, so each call redraws with the
                // current value.
                SetRestoring(LivesControl.GetHeartRestoringPercent());
                break;
            case HeartState.full:
                SetFull();
                break;
            case HeartState.blocked:
                SetBlocked();
                break;
        }
    }

    public void SetEmpty()
    {
        state = HeartState.empty;
        emptyHeart.gameObject.SetActive(true);
        fullHeart.gameObject.SetActive(false);
    }
    public void SetRestoring(float _percent)
    {
        state = HeartState.restoring;
        emptyHeart.gameObject.SetActive(true);
        fullHeart.gameObject.SetActive(true);
        // This is the fraction of the full image drawn over the empty outline, so 0.25 shows a
        // quarter of the heart.
        fullHeart.fillAmount = _percent;
        fullHeart.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
    }
    public void SetFull()
    {
        state = HeartState.full;
        emptyHeart.gameObject.SetActive(true);
        fullHeart.gameObject.SetActive(true);
        fullHeart.fillAmount = 1.0f;
        fullHeart.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
    public void SetBlocked()
    {
        state = HeartState.blocked;
        emptyHeart.gameObject.SetActive(false);
    }
}
