namespace Alsanor.Hex4
{
    using System.Collections.Generic;
    using UnityEngine;

    // The tip shown over a gacha item: its name, its theme, the avatar it belongs to, what it raises,
    // and an arrow at the tip button (1 to 3) it was opened from.
    public class GachaItemTip : MonoBehaviour
    {
        public UILabel itemNameLabel;
        public UILabel themeNameLabel;
        public UISprite avatarSprite;
        public UILabel[] scoreUpLabels;
        public GameObject[] arrows;

        public void Set(string itemName, string themeName)
        {
            itemNameLabel.text = itemName;
            themeNameLabel.text = themeName;
        }

        public void SetScoreUp(List<string> scoreUp)
        {
            for (int i = 0; i < scoreUpLabels.Length; i++)
            {
                bool used = scoreUp != null && i < scoreUp.Count;
                scoreUpLabels[i].gameObject.SetActive(used);
                if (used)
                {
                    scoreUpLabels[i].text = scoreUp[i];
                }
            }
        }

        public void SetAvatar(int avatar_id)
        {
            avatarSprite.spriteName = avatar_id.ToString();
        }

        public void ShowArrow(int index)
        {
            for (int i = 0; i < arrows.Length; i++)
            {
                arrows[i].SetActive(i == index - 1);
            }
        }
    }
}
