/*
 * Forwards PlayStorySignal to the story view. When the view reports that the animation has
 * finished, it marks the story as played, asks for the world map screen and saves the user. A
 * funnel step is tracked only when the story was skipped.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class StoryManagerMediator : ManagedMediator<IStoryManagerView> 
    {
        [Inject] public PlayStorySignal playStorySignal {get;set;}
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public ISettings settings { get; set; }
        [Inject] public IFacebookService facebook { get; set; }
        [Inject] public ISocial social { get; set; }
        [Inject] public TrackFunnelSignal trackFunnel { get; set; }

        protected override void WireUp()
        {
            playStorySignal.AddListener(OnPlayStory);
			view.onAnimationFineshed += OnAnimationFinished;
        }

        protected override void TearDown()
        {
            playStorySignal.RemoveListener(OnPlayStory);
			view.onAnimationFineshed -= OnAnimationFinished;
        }

        public override void RefreshView () 
        {
            view.Refresh();
        }
        
        void OnPlayStory(string story)
        {
            view.Play(story);
        }
        
		/// <summary>
		/// The played marker is added before the save is dispatched, so the saved data already
		/// contains it. Dispatching with false asks for a save that NetScoutMediator also syncs to
		/// the network.
		/// </summary>
		void OnAnimationFinished(bool isSkip)
		{
			user.storyPlayedData.Add("1");
			managedViewEvent.Dispatch ("!ShowWorldMap");
			saveUser.Dispatch(false);
			if(isSkip)
			{
				trackFunnel.Dispatch((int)FunnelOf.skip_opening_movie, TrackingFunnelId.skip_opening_movie.ToString());
			}
		}
    }
}
