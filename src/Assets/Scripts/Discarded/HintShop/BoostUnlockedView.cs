/*
 * A Unity view for the boost-unlocked panel. Its write-only text properties push values straight
 * into serialized NGUI labels, and OnContinue raises onContinue when the continue button handler
 * runs. infoIconIndex picks which of the serialized infoIcons is visible.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class BoostUnlockedView : WireableView, IBoostUnlockedView
    {
        public event Action onContinue;

        [SerializeField] private UILabel titleLabel;
        [SerializeField] private UILabel subtitleLabel;
        [SerializeField] private UILabel infoLabel;
        [SerializeField] private UILabel buttonTextLabel;

        [SerializeField] private GameObject[] infoIcons;


        public string title { set { titleLabel.text = value; } }
        public string subtitle { set { subtitleLabel.text = value; } }
        public string info { set { infoLabel.text = value; } }
        public string buttonText { set { buttonTextLabel.text = value; } }

        public int infoIconIndex
        {
            set
            {
                // An icon is active only when its index equals value. With three icons, a value of
                // 1 shows only the second one, and a negative or out-of-range value hides them
                // all.
                for (int i = 0; i < infoIcons.Length; i++)
                {
                    NGUITools.SetActive(infoIcons[i], i == value);
                }
            }
        }

        public void OnContinue()
        {
            onContinue();
        }
    }
}
