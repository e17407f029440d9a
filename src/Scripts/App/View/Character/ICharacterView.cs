/*
 * Character view: it rebuilds the avatar from its info, item ids, mini id and animation, moves the
 * character to a CharacterPosition after a delay with a callback, sets the expression or companion
 * charge pose from a CharacterState, and plays companion animations.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ICharacterView : IWireableView
	{
		event Action PlayDefaultAnimation;
		bool isFullSet { get; set; }
		int avatarID { get; set; }
		void RefreshAvatar(ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation);
		void SetCharacterPosition(CharacterPosition position, float delay, Action callback);
		void SetCharacterExpression(CharacterState state, bool once = false);
		void SetCompanionChargePosition(CharacterState state);
		void SetCompanionAnimation(List<int> gotItemIDs, int miniID, IAvatarAnimation animation, bool isLoop);
	}
}
