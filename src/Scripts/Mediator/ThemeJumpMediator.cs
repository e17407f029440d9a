/*
 * Lists the themes the player has reached, with stars earned and total stars, and jumps to a
 * theme's start level when chosen. A theme covers levels from its start level up to the next
 * theme's start level, and the last theme has no upper bound. The item for the theme holding the
 * current map start level is flagged, and the view then refreshes and centres on the selection.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class ThemeJumpMediator : ManagedMediator<IThemeJumpView>
    {
        public ThemeJumpMediator()
        {

        }

        [Inject]
        public ISettings settings { get; set; }

        [Inject]
        public JumpToLevelSignal jumpToLevelSignal { get; set; }

        [Inject]
        public IUser user { get; set; }

        [Inject]
        public IThemeLevelList themeList { get; set; }

        protected override void WireUp()
        {
            view.onCancel += OnClose;
            view.onJumpTo += OnJumpTo;
        }

        public override void RefreshView()
        {
            // The reached level is capped at the last valid level index, e.g. a max of 500 levels
            // and a max index of 620 gives 499; themes starting after it are skipped.
            int maxLevel = user.maxLevelIndex > (settings.maxLevel - 1) ? (settings.maxLevel - 1) : user.maxLevelIndex;
            for (int i = 0; i < themeList.themeLevels.Count; i++)
            {
                IThemeLevel info = themeList.themeLevels[i];
                if (info.start_level > maxLevel) continue;
                view.AddThemeItem(localizationService.GetText(info.themeName_key),
                    info.themeID.ToString(),
                    GetStarsOfTheme(info.start_level),
                    info.star,
                    info.start_level,
                    IsLevelInTheme(user.currentMapStartLevel, info.themeID));
            }
            view.Refresh();
            view.CenterSelect();
        }

        /// <summary>
        /// Returns true when curLevel lies in the range from the theme's start level up to, but not
        /// including, the next theme's start; for the last theme any level at or past its start
        /// counts.
        /// </summary>
        private bool IsLevelInTheme(int curLevel, int themeID)
        {

            IThemeLevel info = themeList.getThemeByID(themeID);
            int index = themeList.themeLevels.IndexOf(info);
            if ((index + 1) >= themeList.themeLevels.Count)
            {
                return curLevel < info.start_level ? false : true;
            }
            IThemeLevel i2 = themeList.themeLevels[index + 1];

            if (curLevel >= info.start_level && curLevel < i2.start_level)
            {

                return true;
            }
            return false;


        }

        /// <summary>
        /// Finds the theme for the given start level and sums stars over the same range as
        /// IsLevelInTheme, using int.MaxValue as the end for the last theme.
        /// </summary>
        private int GetStarsOfTheme(int mapStartLevel)
        {
            IThemeLevel info = themeList.getThemeByLevel(mapStartLevel);
            int index = themeList.themeLevels.IndexOf(info);
            if ((index + 1) >= themeList.themeLevels.Count)
            {
                return GetStarsOfLevelRange(info.start_level, int.MaxValue);
            }
            IThemeLevel i2 = themeList.themeLevels[index + 1];

            return GetStarsOfLevelRange(info.start_level, i2.start_level);

        }

        /// <summary>
        /// Sums stars from start up to, but not including, end, stopping at the end of the user's
        /// list, e.g. 10 entries with start 8 and end 20 adds entries 8 and 9 only; a start beyond
        /// the list gives 0.
        /// </summary>
        private int GetStarsOfLevelRange(int start, int end)
        {
            List<int> levelStars = user.levelStars;

            if (start >= levelStars.Count)
            {
                return 0;
            }

            int sum = 0;
            for (int i = start; i < levelStars.Count && i < end; ++i)
            {
                sum += levelStars[i];
            }

            return sum;
        }

        protected override void TearDown()
        {

            view.onCancel -= OnClose;
            view.onJumpTo -= OnJumpTo;
        }

        private void OnClose()
        {
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch("!Cancel");
        }

        override protected void OnEsc()
        {
            // The view handles escape before the base mediator does.
            view.OnEsc();
            base.OnEsc();
        }

        private void OnJumpTo(int startlevel)
        {
            jumpToLevelSignal.Dispatch(startlevel);
        }
    }
}
