/*
 * Drives the pre-start screen of event special levels. On refresh it shows the cover for the
 * current level, and fills subtitle and description with the level's best character name when the
 * level and character are found. Start is allowed only when that character is usable, and then
 * opens the special level pre-start view. Cancel reports a cancel event scoped to this screen.
 * Handlers are added in WireUp and removed in TearDown.
 */
using System.Collections.Generic;
namespace Alsanor.Hex4
{
	public class EventSpecialLevelMediator : ManagedMediator<IEventSpecialLevelView>
	{
		/// <summary>
		/// Level index mapped to its pre-play cover name. Levels missing from the map keep whatever
		/// cover the view already has.
		/// </summary>
		readonly static Dictionary<int, string> coversPathDic = new Dictionary<int, string>{
			{4000, "penguin_before"},
			{4001, "sirokuma_before"},
			{4002, "tonkatsu_before"},
			{4003, "neko_before"},
			{4004, "tokage_before"},
			{4005, "penguin_before_1212"},
			{4006, "zhupai_before"},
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
		
		[Inject]
		public ICharacterInfoList characterList
		{
			get;
			set;
		}
		
		protected override void WireUp()
		{
			this.view.onStart += StartGame;
			this.view.onCancel += Cancel;
		}
		
		protected override void TearDown()
		{
			this.view.onStart -= StartGame;
			this.view.onCancel -= Cancel;
		}
		
		public override void RefreshView ()
		{
			base.RefreshView();

			string coverPath;
			// The name is appended to "EventSpecialLevelCover/", so level 4000 loads
			// EventSpecialLevelCover/penguin_before.
			if (coversPathDic.TryGetValue(levelList.currentLevelIndex, out coverPath))
			{
				var cover = shaco.ResourcesEx.LoadResourcesOrLocal<UnityEngine.Texture>("EventSpecialLevelCover/" + coverPath);
				view.coverTex = cover;
			}

			var item = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
			// If the level or its character is missing, the texts are left unchanged, but the view
			// still refreshes.
			if (item != null)
			{
				var character = characterList.GetCharacterByID(item.best_char);
				if (character != null)
				{
					view.subTitleText = string.Format(localizationService.GetText("special_title1_key"), character.avatar_name);
					view.descriptionText = string.Format(localizationService.GetText("special_unplay_key"), character.avatar_name);
				}
			}
			view.Refresh();
		}
		
		private void StartGame()
		{
			audioService.Play(AudioId.NeutralButton, true);
			
			var levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
			// Only EventSpecial levels are gated. Other level types go straight to the pre-start
			// view.
			if (levelType == LevelType.TypeID.EventSpecial)
			{				
				var customLevelItem = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
				// A best_char of 0 or less means no character is set, so start is ignored.
				if (customLevelItem.best_char <= 0)
				{
					return;
				}
				var character = characterList.GetCharacterByID(customLevelItem.best_char);
				// Start proceeds if the user owns the avatar or has a non-zero mini ID for the
				// character. Otherwise the tap plays the button sound and does nothing else.
				if (!user.avatarData.IsGotWithAvatar(customLevelItem.best_char) && user.miniLevelData.GetMiniIDByAvatar(character) == 0)
				{
					return;
				}
			}
			managedViewEvent.Dispatch("!ShowSpecialLevelPreStart");
		}
		
		private void Cancel()
		{
			audioService.Play(AudioId.NeutralButton, true);
			// Prefixed with the screen id so only this screen's cancel route reacts, unlike the
			// unprefixed pre-start event.
			managedViewEvent.Dispatch(_screenId + "!Cancel");
		}
	}
}
