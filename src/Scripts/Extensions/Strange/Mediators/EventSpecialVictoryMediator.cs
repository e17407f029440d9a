/*
 * Shows the victory screen of event special levels. On refresh it loads the cover for the current
 * level from the same folder the pre-start screen uses, but with the after-play names. Quit plays
 * a button sound and reports a quit event scoped to this screen.
 */
using System.Collections.Generic;
namespace Alsanor.Hex4
{
	public class EventSpecialVictoryMediator : ManagedMediator<IEventSpecialVictoryView>
	{
		/// <summary>
		/// Uses the same level indices as the pre-start screen, so level 4003 loads
		/// EventSpecialLevelCover/neko_after here.
		/// </summary>
		readonly static Dictionary<int, string> coversPathDic = new Dictionary<int, string>{
			{4000, "penguin_after"},
			{4001, "sirokuma_after"},
			{4002, "tonkatsu_after"},
			{4003, "neko_after"},
			{4004, "tokage_after"},
			{4005, "penguin_after_1212"},
			{4006, "zhupai_after"},
		};

		[Inject]
		public IUser user
		{
			get;
			set;
		}
		
		[Inject]
		public ILevelList levelList
		{
			get;
			set;
		}
		
		[Inject]
		public ICustomLevelDic customLevelDic
		{
			get;
			set;
		}
		
		protected override void WireUp()
		{
			this.view.onQuit += Quit;
		}
		
		protected override void TearDown()
		{
			this.view.onQuit -= Quit;
		}
		
		public override void RefreshView ()
		{
			base.RefreshView();
			
			string coverPath;
			// Levels missing from the map keep the view's current cover.
			if (coversPathDic.TryGetValue(levelList.currentLevelIndex, out coverPath))
			{
				var cover = shaco.ResourcesEx.LoadResourcesOrLocal<UnityEngine.Texture>("EventSpecialLevelCover/" + coverPath);
				view.coverTex = cover;
			}
			view.Refresh();
		}
		
		private void Quit()
		{
			audioService.Play(AudioId.NeutralButton, true);
			managedViewEvent.Dispatch(_screenId + "!Quit");
		}
	}
}
