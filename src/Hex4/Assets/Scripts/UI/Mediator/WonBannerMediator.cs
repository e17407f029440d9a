/*
 * Shows the level-won banner: RefreshView fades the game music, plays the completion and fireworks
 * sounds and sets the title. When the view reports continue, the screen's Continue event is
 * dispatched and the last-hurrah phase is scheduled through the delayed-execution signal.
 */
using UnityEngine;

using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
public class WonBannerMediator : ManagedMediator<IWonBannerView>
{
	[Inject] public StartLastHurrahSignal startLastHurrah{set;get;}
	[Inject] public DelayedExecutionSignal delayedExecution{set;get;}
	[Inject] public ISettings settings{set;get;}
	[Inject] public ILevelList levelList{set;get;}
	[Inject] public IActivityConfig activityConfig{set;get;}

	private bool _shouldContinue = false;

	public WonBannerMediator(){
	}

	protected override void WireUp ()
	{
		view.onContinue += OnContinue;
	}

	protected override void TearDown ()
	{
		view.onContinue -= OnContinue;
	}

	public override void RefreshView ()
	{
		// Uses the same music choice as the defeat screen: event maps with a replacement track
		// fade that track, and every other case fades the regular game music.
		if(ModelInstance.Instance.levelListService.isInEventMap){
			if(activityConfig.eventReplaceMusic){
				audioService.FadeOut(MusicStreamId.Chrismas_Game);
			} else {
				audioService.FadeOut(MusicStreamId.Game);
			}
		} else {
			audioService.FadeOut(MusicStreamId.Game);
		}
		audioService.Play(AudioId.ShowLevelCompletedBar, true);
		audioService.Play(AudioId.Fireworks, false);
		view.titleText = localizationService.GetText("ui_wonbanner_title");
		view.Refresh();
	}

	void OnFrameUpdate (float deltaTime)
	{
		if(_shouldContinue && uiFlow.autoTransitionsEnabled){
			_shouldContinue = false;
		}
	}

	void OnContinue()
	{
		managedViewEvent.Dispatch(_screenId + "!Continue");
		// The last hurrah starts after half of the configured banner duration, for example 1.0
		// when wonBannerVisibleDuration is 2.0.
		delayedExecution.Dispatch(settings.wonBannerVisibleDuration * 0.5f, startLastHurrah.Dispatch);
	}
}
}
