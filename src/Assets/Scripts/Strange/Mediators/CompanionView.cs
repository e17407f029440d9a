using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    // The companion over the board (CompanionMediator): its charge (CompanionProgressView), the button that shows when
    // the skill is charged (a tap activates the companion), the bubble with the skill's icon and text whose buttons use
    // the skill or cancel it, the moves a running skill has left, the cascade's combo, and the lock while the skill is
    // not open yet. The animator's "state" is the companion's state.
    public class CompanionView : WireableView, ICompanionView
    {
        public CompanionProgressView progressView;
        public GameObject button;
        public GameObject bubble;
        public UISprite bubbleIcon;
        public UILabel bubbleLabel;
        public GameObject cancelButton;
        public UILabel movesLabel;
        public UILabel comboLabel;
        public GameObject skillLock;
        public Animator animator;

        public event Action activateCompanion;
        public event Action cancelCompanion;
        public event Action activateCompanionSkill;

        bool _skillEnabled = true;

        public ICompanionProgressView companionProgressView
        {
            get { return progressView; }
        }

        public int movesCount
        {
            set { movesLabel.text = value.ToString(); }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void StartRound()
        {
            button.SetActive(false);
            bubble.SetActive(false);
            movesLabel.text = string.Empty;
            comboLabel.text = string.Empty;
        }

        public void SetCompanionSkill(bool enabled)
        {
            _skillEnabled = enabled;
            skillLock.SetActive(!enabled);
        }

        public void UpdateState(CompanionState state)
        {
            animator.SetInteger("state", (int)state);
        }

        public void ShowProgress(bool show, float chargeLevel)
        {
            progressView.gameObject.SetActive(show);
            progressView.SetCharge(chargeLevel);
        }

        public void ShowButton(bool show)
        {
            button.SetActive(show && _skillEnabled);
        }

        // isSelect (a skill without a target) changes nothing here: the use button fires the skill where the mediator
        // places it either way (CompanionMediator.ActivateCompanionSkill).
        public void ShowBubble(bool show, string text, bool cancelable, string icon, bool isSelect)
        {
            bubble.SetActive(show);
            bubbleLabel.text = text;
            bubbleIcon.spriteName = icon;
            cancelButton.SetActive(cancelable);
        }

        public void SetCombo(int num)
        {
            comboLabel.text = num > 1 ? num.ToString() : string.Empty;
        }

        public void OnCompanion()
        {
            if (activateCompanion != null)
            {
                activateCompanion();
            }
        }

        public void OnUseSkill()
        {
            if (activateCompanionSkill != null)
            {
                activateCompanionSkill();
            }
        }

        public void OnCancel()
        {
            if (cancelCompanion != null)
            {
                cancelCompanion();
            }
        }
    }
}
