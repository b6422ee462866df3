/*
 * A two-state option button that keeps its state and shows the off icon only while that state is
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionToggle : MonoBehaviour {

    private bool state = false;
	public Image icon;
    public Image off_icon;
    public Button button;

    public bool GetState()
    {   
        return state;
    }

    public bool ChangeState()
    {
        state = !state;        
        return SetState(state);
    }
    public bool SetState(bool _state)
    {        
        state = _state;
        off_icon.gameObject.SetActive(!_state);
        return state;
    }
}
