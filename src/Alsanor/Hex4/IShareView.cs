/*
 * A share view showing invite progress as text and a float, with award lists by friend count and
 * friend level; it raises award claims with an int plus share, rank and cancel events.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IShareView : IWireableView
	{
		event Action onCancel;
		event Action<int> onGetLevelAward;
		event Action<int> onGetNumAward;
		event Action onFaceBook;
		event Action onLine;
		event Action onTwitter;
		event Action onMessage;
		event Action onRank;
		string progressText { get; set; }
		float progress { get; set; }
		List<ShareAward> friendNumAward { get; }
		List<ShareAward> friendLevelAward { get; }
		bool isInviteDataOK { get; set; }
	}
}
