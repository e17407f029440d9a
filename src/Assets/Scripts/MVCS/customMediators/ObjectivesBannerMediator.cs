/*
 * Drives the objectives banner shown before a level starts. On show it plays a sound, asks
 * listeners of a signal to fill the objective list and description for the current level, sets or
 * hides the bonus item, and refreshes the view. Continue starts a delayed hide, and a click can
 * hide sooner; the `_isHidable` flag lets only the first of these dispatch "!Continue". When the
 * view reports it is hidden, the mediator drops that handler and dispatches the start of the game.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class ObjectivesBannerMediator : ManagedMediator<IObjectivesBannerView>
    {

        [Inject]
        public ILevelList levelList{ get; set;}

        [Inject]
        public LevelToObjectivesSignal levelToObjectives{ get; set; }

        [Inject]
        public StartGameSignal startGame { get; set;}

        [Inject]
        public DelayedExecutionSignal delayedExecution { get; set; }

        [Inject]
        public ISettings settings { get; set;}

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillData { get; set; }

        /// <summary>
        /// Set only by Continue, so a click before Continue does nothing, and once a click or the
        /// delayed call has hidden the banner the other call does nothing.
        /// </summary>
        private bool _isHidable = false;

        protected override void WireUp()
        {
            view.onContinue += Continue;
            view.onHidden += OnHidden;
            view.onClick += Hide;
        }

        protected override void TearDown()
        {
            view.onContinue -= Continue;
            view.onClick -= Hide;
        }

        protected override void OnShow()
        {
            audioService.Play(AudioId.ShowGoalBar, true);
            InitObjectiveList();

			if(passiveSkillData.bonusItem != null)
			{
				view.SetBonusItem(passiveSkillData.bonusItem.item_icon, passiveSkillData.bonusItem.item_name, passiveSkillData.bonusItem.rare);
			}
			else
			{
				// Rarity 0 makes the view hide the whole bonus block, so these empty strings are
				// never displayed.
				view.SetBonusItem(string.Empty, string.Empty, 0);
			}

            view.Refresh();
            base.OnShow();
        }

        private void InitObjectiveList()
        {
            List<ObjectiveProgress> list = new List<ObjectiveProgress>();
            // Both containers are filled in place by the signal's listeners and read right after
            // Dispatch returns, so the listeners have to fill them synchronously.
            ReturnValue<string> description = new ReturnValue<string>();

            levelToObjectives.Dispatch(levelList.level, list, description);

            view.progress = list;
            view.objectivesDescriptionText = description.value;
        }

        private void Continue()
        {
            _isHidable = true;
            // Hide runs after the configured delay unless a click reaches it first.
            delayedExecution.Dispatch(settings.objectivesBannerVisibleDuration, Hide);
        }

        private void Hide()
        {
            if (_isHidable)
            {
                _isHidable = false;
                managedViewEvent.Dispatch("!Continue");
            }
        }

        private void OnHidden()
        {
            // the view tells it is hidden as it is removed, after TearDown: the handler goes once it has run
            view.onHidden -= OnHidden;
            startGame.Dispatch();
        }
    }
}
