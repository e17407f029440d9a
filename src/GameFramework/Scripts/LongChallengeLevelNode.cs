/*
 * Shows one of two serialized sprites and hides the other, so a single flag picks which one is
 * visible.
 */
using UnityEngine;

public class LongChallengeLevelNode : MonoBehaviour {
    [SerializeField]
    private UISprite spriteEnable;
    [SerializeField]
    private UISprite spriteDisable;

    public void SetProgressEnable(bool enable)
    {
        spriteEnable.enabled = enable;
        spriteDisable.enabled = !enable;
    }

}
