/*
 * Keeps the background view in step with game signals. Colour changes go straight to the view. A
 * change of level index looks up that level's world and loads the world's background image. The
 * last-hurrah animation is switched on when it starts and off at match end. Every listener added
 * in OnRegister is removed one for one in OnRemove.
 */
using UnityEngine;
using Alsanor.Utils;
using Alsanor.Utils.Math;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class BackgroundMediator : Alsanor.Strange.Mediators.Mediator<IBackgroundView>
    {
        /// <summary>
        /// Path last sent to the view, or null before the first level change.
        /// </summary>
        private string _currentFile;

        [Inject]
        public ILevelList levels
        { get; set; }

        [Inject]
        public IWorlds worlds
        { get; set; }

        [Inject]
        public SetBackgroundColorSignal setBackgroundColor
        { get; set;}

        [Inject]
        public CurrentLevelIndexChangedSignal currentLevelIndexChanged
        { get; set;}

        [Inject]
        public StartLastHurrahSignal startLastHurrah
        { get; set; }

        [Inject]
        public HandleMatchEndSignal handleMatchEnd
        { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            setBackgroundColor.AddListener(view.SetBackgroundColor);
            currentLevelIndexChanged.AddListener(UpdateBackground);
            startLastHurrah.AddListener(OnStartLastHurrah);
            handleMatchEnd.AddListener(OnMatchEnd);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            setBackgroundColor.RemoveListener(view.SetBackgroundColor);
            currentLevelIndexChanged.RemoveListener(UpdateBackground);
            startLastHurrah.RemoveListener(OnStartLastHurrah);
            handleMatchEnd.RemoveListener(OnMatchEnd);
        }

        private void OnStartLastHurrah()
        {
            view.SetLastHurrahBackgroundAnimation(true);
        }

        /// <summary>
        /// The match result is ignored, so every match end stops the animation.
        /// </summary>
        private void OnMatchEnd(RoundStats.Result result)
        {
            view.SetLastHurrahBackgroundAnimation(false);
        }

        private void UpdateBackground()
        {
            var world = worlds.GetWorldFor(levels.currentLevelIndex);

            string bgImgRoot = "Backgrounds/";
            var file = bgImgRoot + world.background;
            // Only a path that differs from the last one reaches the view, so moving between
            // levels of the same world does not reload the image.
            if (_currentFile == null || _currentFile != file)
            {
                view.SetBackground(file);
                _currentFile = file;
            }
        }
    }
}
