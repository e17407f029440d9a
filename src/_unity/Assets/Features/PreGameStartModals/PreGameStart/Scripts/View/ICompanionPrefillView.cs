/*
 * A mediatable view for the companion prefill before a level. It shows helper photos added by
 * index and a prefill percentage. Its visible content changes with Facebook login and with whether
 * precharge is available for the level.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ICompanionPrefillView : IMediatableView
	{
		System.Action onShow { get; set; }
		System.Action onAskFriend { get; set; }
		float prefillPercentage { get; set; }
		bool FacebookStatusChanged(FacebookState state);
		void ResetHelpers();
		void AddHelper(int index, Sprite photo);
		void RefreshContentVisbility(bool isLoggedIn, bool prechargeAvailableForThisLevel);
		IMediatableView subView { get; }
		GameObject lockedInContent { get; }
		string notAvailableText { set; }
		string availableText { set; }
		UISprite fakeFriend { get; }
	}
}
