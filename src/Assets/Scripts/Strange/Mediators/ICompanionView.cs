/*
 * View contract for the companion panel: its events report the player activating, cancelling or
 * using the companion skill, while its methods set what the panel shows (progress, button, bubble,
 * combo and moves).
 */
using System;

namespace Alsanor.Hex4
{
    public interface ICompanionView : IWireableView
    {
        event Action activateCompanion;
        event Action cancelCompanion;
        event Action activateCompanionSkill;
        ICompanionProgressView companionProgressView { get; }
        int movesCount { set; }
        void Show();
        void Hide();
        void StartRound();
        void SetCompanionSkill(bool enabled);
        void UpdateState(CompanionState state);
        void ShowProgress(bool show, float chargeLevel);
        void ShowButton(bool show);
        void ShowBubble(bool show, string text, bool cancelable, string icon, bool isSelect);
        void SetCombo(int num);
    }
}
