/*
 * Avatar entry showing name, shadow texture, theme background and collected-item dots, with a
 * selection state that drives the selected highlight. Setting enable to false locks the entry in
 * Disabled, because SetState ignores every request while disabled.
 */
using UnityEngine;

public class AvatarContainer : MonoBehaviour {
    public enum AvatarState
    {
        None,
        Selected,
        Normal,
        Disabled,
        Naked
    }
    private AvatarState _state = AvatarState.None;

    public UITexture avatarTexture;
    public GameObject selectedObj;
    public UILabel avatarName;
    public UISprite avatarThemeBg;
    public GameObject[] gotItemDot;
    public GameObject fullSetFlag;
    private bool _enable = true;
    
    public bool enable
    {
        get
        {
            return _enable;
        }
        set
        {
            
            if (_enable != value)
            {
                
                // _enable is forced true first because SetState returns at once while disabled.
                // Turning off then switches to Disabled and only afterwards clears the flag;
                // turning on re-enters Normal.
                _enable = true;
                if(!value)
                {
                    SetState(AvatarState.Disabled);
                    _enable = false;
                }
                else
                {
                SetState(AvatarState.Normal);
                }
            }
        }
    }

    public AvatarState GetState()
    {
        return _state;
    }

    void OnDisable(){
    }

    public void SetAvatar(string avatarNameStr, string textrueStr, string goodatIcon, int themeID)
    {
        avatarName.text = avatarNameStr;
        NGUITools.LoadNGUITexture("AvatarShadow/"+textrueStr, avatarTexture);
        avatarThemeBg.spriteName = "avatar_theme_"+themeID;
    }

    public void SetItemNum(int num)
    {
        // With five dots, 3 lights dots 0 to 2 and hides the full-set flag, while 5 or more lights
        // all five and shows it.
        if(num >= gotItemDot.Length)
        {
         fullSetFlag.SetActive(true);   
        }
        else
        {
            fullSetFlag.SetActive(false);
        }

        for (int i = 0; i < gotItemDot.Length; i ++)
        {
            if(i < num)
            {
                gotItemDot[i].SetActive(true);
            }
            else
            {
                gotItemDot[i].SetActive(false);
            }
        }
    }

    public void SetState(AvatarState state)
    {
        if(!enable) return;
        // Repeating the current state does nothing; None and Naked are recorded but leave the
        // highlight as it was.
        if (_state != state)
        {
            _state = state;
            switch (state)
            {
                case AvatarState.Disabled:
                    selectedObj.gameObject.SetActive(false);
                    break;
                case AvatarState.Normal:
                    selectedObj.gameObject.SetActive(false);
                    break;
                case AvatarState.Selected:
                    selectedObj.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }
    
}
