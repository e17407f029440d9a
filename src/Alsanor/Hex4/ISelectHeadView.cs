/*
 * A head picker built from head data with cached images; it holds the user's head id and raises
 * close, or confirm with an int.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface ISelectHeadView : IWireableView
	{
		string askText { set; }
		string selectAllText { set; }
		int userHeadID { get; set; }
		IAudioService audioService { get; set; }
		event Action onClose;
		event Action<int> onConfirm;
		void InitHeads(List<HeadData> headList, IImageCachingService imageCache);
	}
}
