/*
 * A wireable view that adds an avatar's animation and reports cancel.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMypageRecipeAniView : IWireableView
	{
		event Action onCancel;
		void AddAnimation(int avatarID, List<int> items, IAvatarAnimation ani);
	}
}
