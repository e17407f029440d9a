/*
 * Configures the companion for the current level when this command runs.
 * ReplaceCompanionSettingWithAvatar first picks the fighting avatar's skill. That skill decides
 * level.companionType, companion.skillID and the required charge. Execute then switches on that
 * type and binds one command class each to the activate, post-swap and move-end companion signals.
 * It also writes the localization keys and move count onto the shared companion model. The order
 * matters: the avatar lookup has to finish before the skill is read and the switch runs, and the
 * colour signal is dispatched only after every binding and field is in place.
 */
using System;
using strange.extensions.command.impl;

namespace Alsanor.Hex4 {
	public class InitCompanion : Command {
		public InitCompanion() {}

		[Inject]
		public IUser user { get; set; }

		[Inject]
		public ICharacterInfoList characterInfoList { get; set; }

		/// <summary>
		/// Declared with the same interface as characterInfoList and no injection name; it is read
		/// only by the last fallback, which looks up the avatar's default skill.
		/// </summary>
		[Inject]
		public ICharacterInfoList avatarInfoList { get; set; }

		[Inject]
		public ISkillDic skillDic { get; set; }

		[Inject]
		public IAvatarItemDic itemDic { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public ILevelList levelList { get; set; }

		[Inject]
		public ISettings settings { get; set; }

		[Inject]
		public ICompanion companion { get; set; }

		[Inject]
		public SetNewCompanionColorSignal setNewCompanionColor { get; set; }

		[Inject]
		public IMiniCharDic miniDic { get; set; }

		[Inject]
		public IPassiveSkillDataPerRound passiveSkillDataPerRound { get; set; }


		public override void Execute() {
			// Clamped so a level value of 0 or below gives 1. SetCompanionType assigns
			// requiredCharge again from the chosen skill with the same clamp, and the default case
			// below can override it once more.
			companion.requiredCharge = Math.Max(level.companionRequiredCharge, 1);
			// The companion becomes cancelable once the player reaches the configured level index.
			// For example, with companionNotCancelableUntil = 10, index 9 gives false and index 10
			// gives true.
			companion.isCancelable = levelList.currentLevelIndex >= settings.companionNotCancelableUntil;
			// Tap is the baseline input; only the Matcho case switches it to Swap.
			companion.inputType = CompanionInputType.Tap;

			// Must run before the next line and the switch, because it writes companion.skillID
			// and level.companionType, and both are read right after.
			ReplaceCompanionSettingWithAvatar();

			// mainSkill is whichever skill the avatar lookup chose. Its user_guide_key becomes the
			// description key in every case, and S_ColorLimiter also reads its param_1 as the move
			// count.
			ISkill mainSkill = skillDic.getSkillByID(companion.skillID);
			string defaultSkillKey = mainSkill.user_guide_key;

			// Most cases bind one activate command, then the default post-swap and move-end pair,
			// then the description key. Six cases bind their own post-swap and move-end commands
			// and also set a running key pair and a move count: S_ReplaceBomb_R3_S3,
			// S_ReplaceLine_S3, S_ReplaceLine_RS, ColorLimiter, S_ColorLimiter and Matcho.
			switch(level.companionType) {
				case CompanionTypeId.ColorChanger:
					this.BindCompanionSignal<ActivateColorChangerCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.InstaBomb:
					this.BindCompanionSignal<ActivateInstaBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceChar:
					this.BindCompanionSignal<ReplaceColorBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateBomb:
					this.BindCompanionSignal<ActivateSkillBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceBomb:
					this.BindCompanionSignal<ReplaceSkillBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceCountDonwStoneBomb:
					this.BindCompanionSignal<ReplaceCountDownStoneBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceCountDonwDirtBomb:
					this.BindCompanionSignal<ReplaceCountDownDirtBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateSkillAndSpawnColorBomb:
					this.BindCompanionSignal<ActivateSkillAndSpawnColorBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceCountDownClimberBomb:
					this.BindCompanionSignal<ReplaceCountDownClimberBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceQuestion:
					this.BindCompanionSignal<ReplaceSkillQuestionCompanion_R>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplacePumpkinBox:
					this.BindCompanionSignal<ReplaceSkillPumpkinBoxCompanion_R>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceBomb_R3_S3:
					this.BindCompanionSignal<ReplaceSkillBombCompanion_RS>();
					// Uses a bomb-specific post-swap and move-end pair in place of
					// BindDefaultRoundEndPostSwap.
					this.BindPostSwapCompanionSignal<PostSwapBombCompanion>();
					this.BindMoveEndCompanionSignal<MoveEndBombCompanion>();
					SetDescriptionLocalizationKey(defaultSkillKey);
					// Sets a singular and a plural key so the running text can match the remaining
					// move count. The color limiter keys are used here.
					SetRunningLocalizationKey("ui_companion_running_color_limiter_singular", "ui_companion_running_color_limiter_plural");
					// The move count is a fixed 3 here, not read from settings or from the skill.
					SetMovesAmount(3);
					break;
				case CompanionTypeId.S_ActovateDoubleBomb:
					this.BindCompanionSignal<ActivateSkillDoubleBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateDDBomb:
					this.BindCompanionSignal<ActivateSkillDDBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceDoubleBomb:
					this.BindCompanionSignal<ReplaceSkillDoubleBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateCrossLine:
					this.BindCompanionSignal<ActivateSkillCrossLineCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceCrossLine:
					this.BindCompanionSignal<ReplaceSkillCrossLineCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateLine:
					this.BindCompanionSignal<ActivateSkillLineCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceLine:
					this.BindCompanionSignal<ReplaceSkillLineCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceLine_S3:
					this.BindCompanionSignal<ReplaceSkillLineCompanion_S>();
					// Binds a line-specific post-swap and move-end pair; S_ReplaceLine_RS below
					// binds the same pair with a different activate command.
					this.BindPostSwapCompanionSignal<PostSwapLineCompanion>();
					this.BindMoveEndCompanionSignal<MoveEndLineCompanion>();
					SetDescriptionLocalizationKey(defaultSkillKey);
					SetRunningLocalizationKey("ui_companion_running_color_limiter_singular", "ui_companion_running_color_limiter_plural");
					SetMovesAmount(3);
					break;
				case CompanionTypeId.S_ReplaceLine_RS:
					this.BindCompanionSignal<ReplaceSkillLineCompanion_RS>();
					this.BindPostSwapCompanionSignal<PostSwapLineCompanion>();
					this.BindMoveEndCompanionSignal<MoveEndLineCompanion>();
					SetDescriptionLocalizationKey(defaultSkillKey);
					SetRunningLocalizationKey("ui_companion_running_color_limiter_singular", "ui_companion_running_color_limiter_plural");
					SetMovesAmount(3);
					break;
				case CompanionTypeId.S_ReplaceTriLine:
					this.BindCompanionSignal<ReplaceSkillTriLineCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceRainBomb:
					this.BindCompanionSignal<ReplaceSkillRainBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceRainBomb_R:
					this.BindCompanionSignal<ReplaceSkillRainBombCompanion_R>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceCliber:
					this.BindCompanionSignal<ReplaceSkillClimberCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateCannon_R:
					this.BindCompanionSignal<ActivateSkillCannonCompanion_R>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateForceBomb:
					this.BindCompanionSignal<ActivateSkillForceBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateForceRowBullet:
					this.BindCompanionSignal<ActivateSkillForceRowBulletCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateRocket:
					this.BindCompanionSignal<ActivateSkillRocketCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.BombClassic:
					this.BindCompanionSignal<ActivateBombClassicCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.StarDroid:
					this.BindCompanionSignal<ActivateStarDroidCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceStarDroid:
					this.BindCompanionSignal<ReplaceStarDroidCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.ColorCollect:
					this.BindCompanionSignal<ActivateColorCollectCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_Disslve_Green_Gem:
					this.BindCompanionSignal<ActivateSkillDissolveGreenCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_Disslve_Lightblue_Gem:
					this.BindCompanionSignal<ActivateSkillDissolveLightblueCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_Disslve_Red_Gem:
					this.BindCompanionSignal<ActivateSkillDissolveRedCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_Disslve_Yellow_Gem:
					this.BindCompanionSignal<ActivateSkillDissolveYellowCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_Dissolve_Blue_Gem:
					this.BindCompanionSignal<ActivateSkillDissolveBlueCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.Magneto:
					this.BindCompanionSignal<ActivateMagnetoCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.ColumnBurster:
					this.BindCompanionSignal<ActivateColumnBursterCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.RowBurster:
					this.BindCompanionSignal<ActivateRowBursterCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.ColorLimiter:
					this.BindCompanionSignal<ActivateColorLimiterCompanion>();
					this.BindPostSwapCompanionSignal<PostSwapDefaultCompanion>();
					this.BindMoveEndCompanionSignal<MoveEndColorLimiterCompanion>();
					SetDescriptionLocalizationKey(defaultSkillKey);
					SetRunningLocalizationKey("ui_companion_running_color_limiter_singular", "ui_companion_running_color_limiter_plural");
					// The move count comes from the global settings, not from the skill.
					SetMovesAmount(settings.colorLimiterCompanionMovesActive);
					break;
				case CompanionTypeId.S_ColorLimiter:
					// The avatar variant has its own activate and move-end commands but shares the
					// default post-swap command with ColorLimiter.
					this.BindCompanionSignal<ActivateColorLimiterCompanionByAvatar>();
					this.BindPostSwapCompanionSignal<PostSwapDefaultCompanion>();
					this.BindMoveEndCompanionSignal<MoveEndColorLimiterCompanionByAvatar>();
					SetDescriptionLocalizationKey(defaultSkillKey);
					SetRunningLocalizationKey("ui_companion_running_color_limiter_singular", "ui_companion_running_color_limiter_plural");
					// The move count comes from the chosen skill, so a skill with param_1 = 4
					// gives 4 moves.
					SetMovesAmount(mainSkill.param_1);
					break;
				case CompanionTypeId.Matcho:
					this.BindCompanionSignal<ActivateMatchoCompanion>();
					this.BindPostSwapCompanionSignal<PostSwapMatchoCompanion>();
					this.BindMoveEndCompanionSignal<MoveEndCompanion>();
					SetDescriptionLocalizationKey(defaultSkillKey);
					SetRunningLocalizationKey("ui_companion_running_matcho_singular", "ui_companion_running_matcho_plural");
					SetMovesAmount(settings.matchoCompanionMovesActive);
					// Matcho is the only case that replaces the Tap input set at the top of
					// Execute.
					companion.inputType = CompanionInputType.Swap;
					break;
				case CompanionTypeId.Snake:
					this.BindCompanionSignal<ActivateSnakeCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.Snake_Up_Down:
					this.BindCompanionSignal<ActivateSnakeUpDownCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_BombBoss:
					this.BindCompanionSignal<ActivateSkillBombBossCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceRoundBlueGem:
					this.BindCompanionSignal<ReplaceRoundGemCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ReplaceColumnBlueGem:
					this.BindCompanionSignal<ReplaceColomnGemCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateForceRocket:
					this.BindCompanionSignal<ActivateForceRocketCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateForceRocket_5:
					// Binds the same activate command as S_ActivateForceRocket.
					this.BindCompanionSignal<ActivateForceRocketCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				case CompanionTypeId.S_ActivateSuperBlackHole:
					this.BindCompanionSignal<ActivateSkillSuperForceBombCompanion>();
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
				default:
					this.BindCompanionSignal<ActivateDefaultCompanion>();
					// For an unknown type the charge is set to int.MaxValue, which overrides the
					// clamped charge set earlier.
					companion.requiredCharge = int.MaxValue;
					BindDefaultRoundEndPostSwap();
					SetDescriptionLocalizationKey(defaultSkillKey);
					break;
			}

			// Dispatched last, after all signal bindings and companion fields for the chosen type
			// are set.
			setNewCompanionColor.Dispatch();
		}

		/// <summary>
		/// Chooses the companion skill in three tiers. The first ACTIVE item equipped on the
		/// fighting avatar wins. Failing that, the avatar's mini character is used if it has been
		/// obtained and has skill_type 1. Otherwise the avatar's default_skill is used. Every path
		/// ends in SetCompanionType, so level.companionType is always overwritten.
		/// </summary>
		void ReplaceCompanionSettingWithAvatar()
		{
			bool isSkillSet = false;
			// An empty item list skips the loop and leaves isSkillSet false, which moves on to the
			// mini check.
			var itemList = user.avatarData.GetItemIDOfAvatar(user.avatarData.currentFightAvatarID);
			for(int i = 0; i < itemList.Count; ++i)
			{
				int itemId = itemList[i];
				IAvatarItem item = itemDic.GetAvatarItemByID(itemId);
				// skill_type is stored as an integer and cast to the enum, so its values must
				// match AvatarItemDic.SKILL_TYPE.
				AvatarItemDic.SKILL_TYPE itemSkillType = (AvatarItemDic.SKILL_TYPE)item.skill_type;
				if (itemSkillType == AvatarItemDic.SKILL_TYPE.ACTIVE)
				{
					ISkill skill = skillDic.getSkillByID(item.skill_id);
					SetCompanionType(skill);
					isSkillSet = true;
					// Stops at the first active item, so any later active items on the same avatar
					// are ignored.
					break;
				}
			}

			// Fallback overwrite skill with mini active skill
			if (!isSkillSet)
			{
				bool isMiniGiven = false;
				// This lookup uses characterInfoList; the final fallback uses avatarInfoList for
				// the same avatar ID.
				ICharacterInfo avatarData = characterInfoList.GetCharacterByID(user.avatarData.currentFightAvatarID);
				// Only a mini the player has already obtained can supply the skill.
				isMiniGiven = user.miniLevelData.isMapMiniGot(avatarData.miniChar);
				if (isMiniGiven)
				{
					IMiniChar miniCharData = miniDic.getMiniCharByID(avatarData.miniChar);
					// The value 1 is the mini skill type accepted as active here; any other value
					// falls through to the default skill.
					if (miniCharData.skill_type == 1)
					{
						ISkill miniSkill = skillDic.getSkillByID(miniCharData.skill_id);
						SetCompanionType(miniSkill);
						isSkillSet = true;
					}
				}
			}

			// Still false means neither an equipped item nor the mini supplied an active skill.
			if(!isSkillSet)
			{
				ICharacterInfo avatarData = avatarInfoList.GetCharacterByID(user.avatarData.currentFightAvatarID);

				ISkill skill = skillDic.getSkillByID(avatarData.default_skill);
				SetCompanionType(skill);
			}
		}

		/// <summary>
		/// Copies the skill into the companion and level models. skill.skill_type is cast straight
		/// to CompanionTypeId, so skill type numbers must match the enum values the switch in
		/// Execute expects.
		/// </summary>
		void SetCompanionType(ISkill skill)
		{
			level.companionType = (CompanionTypeId)skill.skill_type;
			companion.skillID = skill.id;
			// Same clamp as in Execute: a skill charge of 0 becomes 1.
			companion.requiredCharge = Math.Max(skill.charge, 1);
			// special types change game settings to provide skill effect
			switch (level.companionType)
			{
				// These cases write param_1 into the shared settings object, not into the
				// companion. The change therefore lasts past this command and affects whatever
				// later reads snakeMaxSteps or rowBursterNum.
				case CompanionTypeId.Snake:
					settings.snakeMaxSteps = skill.param_1;
					break;
				case CompanionTypeId.RowBurster:
					settings.rowBursterNum = skill.param_1;
					break;
			}
		}

		/// <summary>
		/// The post-swap and move-end pair used by every case that has no special move handling.
		/// </summary>
		void BindDefaultRoundEndPostSwap(){
			this.BindPostSwapCompanionSignal<PostSwapDefaultCompanion>();
			this.BindMoveEndCompanionSignal<MoveEndDefaultCompanion>();
		}

		/// <summary>
		/// Binds ActivateCompanionSignal to TCommand through the commandBinder inherited from
		/// Command. Pooled reuses command instances between dispatches. Weak marks the binding as
		/// replaceable, so a later run of this command can rebind the signal to another companion's
		/// command.
		/// </summary>
		void BindCompanionSignal<TCommand>() {
			this.commandBinder
				.Bind<ActivateCompanionSignal>()
				.To<TCommand>()
				.Pooled()
				.Weak();
		}

		/// <summary>
		/// Same binding pattern as BindCompanionSignal, for PostSwapCompanionSignal.
		/// </summary>
		void BindPostSwapCompanionSignal<TCommand>() {
			this.commandBinder
				.Bind<PostSwapCompanionSignal>()
				.To<TCommand>()
				.Pooled()
				.Weak();
		}

		/// <summary>
		/// Same binding pattern again, for MoveEndCompanionSignal.
		/// </summary>
		void BindMoveEndCompanionSignal<TCommand>() {
			this.commandBinder
				.Bind<MoveEndCompanionSignal>()
				.To<TCommand>()
				.Pooled()
				.Weak();
		}

		void SetDescriptionLocalizationKey(string key) {
			companion.descriptionLocalizationKey = key;
		}

		/// <summary>
		/// Wraps both keys in one LocalizationKey so the UI can pick singular or plural.
		/// </summary>
		void SetRunningLocalizationKey(string singular, string plural) {
			companion.runningLocalizationKey = new LocalizationService.LocalizationKey(singular, plural);
		}

		void SetMovesAmount(int movesAmount) {
			companion.movesAmount = movesAmount;
		}

	}

}
