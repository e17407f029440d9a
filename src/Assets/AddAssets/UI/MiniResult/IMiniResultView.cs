/*
 * A wireable view: SetMiniData fills its icon, title and description, AddAnimation adds an avatar
 * animation.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IMiniResultView : IWireableView
	{
		event Action onCancel;
		event Action onAvatar;
		void AddAnimation(int avatarID, List<int> items, IAvatarAnimation ani);
		void SetMiniData(string icon, string title, string desc);
	}
}
