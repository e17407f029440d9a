/*
 * Avatar tab whose open or closed state decides whether selection can change. A closed tab is
 * greyed, shows its unselected art and always reports not selected.
 */
using UnityEngine;

public class AvatarTab : MonoBehaviour {

    /// <summary>
    /// SetTabState treats any value other than STATE_CLOSE as open for the sprite colour, but the
    /// selected setter acts only on exactly STATE_OPEN.
    /// </summary>
    public const int STATE_OPEN = 1;
    public const int STATE_CLOSE = 0;

    // the tab states SetTabState takes
    public static class State
    {
        public const int IsClickable = STATE_OPEN;
        public const int UnClickable = STATE_CLOSE;
    }

    public int currentState = 0;
	public GameObject selectedObj;
	public GameObject unSelectedObj;
    public GameObject recommdTip;
    public UISprite stateSprite;
    public GameObject activateObj;
    public GameObject newAvtarObj;
    private bool _selected = false;
    [HideInInspector]
	public bool selected
	{
		get
		{
			if(currentState == STATE_CLOSE)
			{
				return false;
			}
	
			return _selected;
		}
		set
		{

			// Writes are ignored unless the tab is open, so selecting a closed tab leaves both the
			// flag and the art unchanged.
			if(currentState == STATE_OPEN)
			{
				_selected = value;
				if(_selected)
				{
					selectedObj.SetActive(true);
					unSelectedObj.SetActive(false);     
				}
				else
				{
					selectedObj.SetActive(false);
					unSelectedObj.SetActive(true);
				}
			}
		}
	}

    public void SetRecommondState(bool value)
    {
        recommdTip.SetActive(value);
    }

 	public void SetActiveState(bool  value)
	{
		activateObj.SetActive(value);
	}
	public void SetNewState(bool  value)
	{
		newAvtarObj.SetActive(value);
	}


    public void Set(string name)
    {

    }

    public void SetTabState(int state)
    {
        currentState = state;
        if(currentState != STATE_CLOSE)
        {
          stateSprite.color = new Color(1,1,1,1);
        }
        else
        {
            // Closing forces the unselected art but leaves _selected as it was; the getter masks
            // it while closed.
            selectedObj.SetActive(false);
            unSelectedObj.SetActive(true); 
            stateSprite.color = new Color(0.5f,0.5f,0.5f,0.8f);
        }
    }
}
