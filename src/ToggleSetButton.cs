/*
 * Two-state button. Awake binds the ON and OFF children, the isToggle setter shows one child and
 * hides the other, and each click flips the state after the base UIButton click runs.
 */
using UnityEngine;

public class ToggleSetButton : UIButton
{
    public GameObject on;
    public GameObject off;
    /// <summary>
    /// Starts false, but the ON and OFF children keep their scene state until isToggle is first
    /// set.
    /// </summary>
    private bool _isToggle = false;

    void Awake()
    {
        on = transform.FindChild("ON").gameObject;
        off = transform.FindChild("OFF").gameObject;
    }

    public bool isToggle
    {
        get
        {
            return _isToggle;

        }
        set
        {
            _isToggle = value;
            on.SetActive(value);
            off.SetActive(!value);
        }
    }

    public void Toggle()
    {

        isToggle = true;
    }

    public void Untoggle()
    {
        isToggle = false;
    }

    override protected void OnClick()
    {
        base.OnClick();
        isToggle = !isToggle;
    }
}
