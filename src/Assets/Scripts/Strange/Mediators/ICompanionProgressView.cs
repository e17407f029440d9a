using System;

namespace Alsanor.Hex4
{
    // The companion's charge bar with its character, whose animation state changes as it charges.
    public interface ICompanionProgressView
    {
        event Action<CharacterState> characterAnimationStateChanged;
        bool quiet { set; }
        CharacterState currentCharacterState { get; }
    }
}
