/*
 * A score ranking view: it redraws players keyed by a long id with cached images and an NPC-score
 * flag, shows or hides its Facebook button, and pops in or deletes with a done event.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IScoreRankView : IWireableView
	{
		event Action onLoginFacebook;
		event Action OnDeleteDone;
		string userHead { get; set; }
		string userName { get; set; }
		void OnDelete();
		void OnPopIn(float delay = 0);
		void RefreshPlayerRank(IDictionary<long,PlayerScore> players, IImageCachingService _imageCaching, bool _isNPCScore);
		void ShowFBBt(bool show);
	}
}
