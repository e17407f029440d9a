namespace Alsanor.Hex4
{
    using UnityEngine;

    // The gacha's credit bar: the credits the player has, and those just won on top of them.
    public class GachaProgressBar : MonoBehaviour
    {
        public UISprite bar;
        public UISprite deltaBar;
        public UILabel label;

        public void RefreshProgressBar(int total, int delta, int max)
        {
            bar.fillAmount = Mathf.Clamp01((float)total / max);
            deltaBar.fillAmount = Mathf.Clamp01((float)(total + delta) / max);
            label.text = Mathf.Min(total + delta, max) + "/" + max;
        }

        // greyed out when nothing is left to win
        public void SetEnable(bool enable)
        {
            Color color = enable ? Color.white : Color.grey;
            bar.color = color;
            deltaBar.color = color;
        }
    }
}
