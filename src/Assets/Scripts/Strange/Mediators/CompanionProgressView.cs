using System;
using UnityEngine;

namespace Alsanor.Hex4
{
    // The companion's charge (CompanionView): the bar filled to the charge, the charge in percent, and the character's
    // expression by the charge (idle, half, three quarters, loaded), told when it changes; quiet (the game won, lost or
    // paused), the expression stays.
    public class CompanionProgressView : MonoBehaviour, ICompanionProgressView
    {
        public UISprite bar;
        public UILabel amount;

        public event Action<CharacterState> characterAnimationStateChanged;

        public bool quiet { private get; set; }

        public CharacterState currentCharacterState { get; private set; }

        public void SetCharge(float chargeLevel)
        {
            bar.fillAmount = chargeLevel;
            amount.text = Mathf.FloorToInt(chargeLevel * 100f) + "%";
            if (quiet)
            {
                return;
            }
            CharacterState state = chargeLevel >= 1f ? CharacterState.loaded
                : chargeLevel >= 0.75f ? CharacterState.idle_75
                : chargeLevel >= 0.5f ? CharacterState.idle_50
                : CharacterState.idle;
            if (state != currentCharacterState)
            {
                currentCharacterState = state;
                if (characterAnimationStateChanged != null)
                {
                    characterAnimationStateChanged(state);
                }
            }
        }
    }
}
