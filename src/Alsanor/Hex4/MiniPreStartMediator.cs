/*
 * Runs the pre-start screen for a level. When the screen is shown, it fills the view with the
 * title, energy cost, stars, objectives, prepare items and the recommended avatar. It also sets up
 * the state that later handlers read: custom_level, prepareItem, best_char and avatarName. When
 * the player presses start, it checks energy. With fewer than three prepare items it begins the
 * level at once. With three or more it first dispatches a lucky-bonus request and waits for
 * diceResult, which resumes in OnStartDiceResult and then BeginLevel. WireUp and TearDown pair
 * every view event and signal subscription.
 */
using Pitaya.Services;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class MiniPreStartMediator : ManagedMediator<IMiniPreStartView>
	{
		private const string UI_EVENT_START_GAME = "!Start";

		/// <summary>
		/// Item id of the lucky-bonus dice buff. When it is among the selected buffs, the bonus
		/// counts as a gold bonus, is tracked as bought, and is left out of the passive skill ids.
		/// </summary>
		private const int DICE_BUFF_ID = 10999;

		/// <summary>
		/// Optional callback run when gameLoaded fires; RefreshView clears it each time the screen
		/// is shown.
		/// </summary>
		private Action _onGameLoaded;

		/// <summary>
		/// True between StartLuckBonus dispatching the bonus request and OnStartDiceResult
		/// accepting the result, so a result that arrives at any other time cannot start the level;
		/// RefreshView clears it.
		/// </summary>
		private bool waitForBonus;

		/// <summary>
		/// Bonus item delivered by the dice result, or null when the level starts without a bonus;
		/// initPassiveSkillData and AddBoostTracking read it.
		/// </summary>
		private Custem_Level_Item luckBonus;

		private ICustomLevel custom_level;

		/// <summary>
		/// Prepare items shown for this level. Its entries are mutated in place by RefeshBuffItems,
		/// and index 2 is read as the lucky-bonus slot by StartLuckBonus and AddBoostTracking, so
		/// those paths expect at least three entries.
		/// </summary>
		private List<Custem_Level_Item> prepareItem;

		/// <summary>
		/// Localized name of the level's recommended character, set by RefeshRecommend and reused
		/// by OnSwitcAvatar.
		/// </summary>
		private string avatarName;

		/// <summary>
		/// Avatar id chosen by avatarData.GetBestChar for the level's best_char; OnSwitcAvatar
		/// switches to it and OpenAvatar passes it on as the recommendation.
		/// </summary>
		private int best_char;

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
		public GameLoadedSignal gameLoaded
		{
			get;
			set;
		}

		[Inject]
		public LevelToObjectivesSignal levelToObjectives
		{
			get;
			set;
		}

		[Inject]
		public IBuyEnergyEnvironment buyEnergyEnvironment
		{
			get;
			set;
		}

		[Inject]
		public IBuyLivesEnvironment buyLivesEnvironment
		{
			get;
			set;
		}

		[Inject]
		public IBuyCoinEnvironment buyCoinEnvironment
		{
			get;
			set;
		}

		[Inject]
		public IImageCachingService imageCachingService
		{
			get;
			set;
		}

		[Inject]
		public IRoundStats roundStats
		{
			get;
			set;
		}

		[Inject]
		public ISettings settings
		{
			get;
			set;
		}

		[Inject]
		public IGame game
		{
			get;
			set;
		}

		[Inject]
		public IEnergy energy
		{
			get;
			set;
		}

		[Inject]
		public SaveUserSignal saveUser
		{
			get;
			set;
		}

		[Inject]
		public IThemeLevelList themeList
		{
			get;
			set;
		}

		[Inject]
		public ISkillDic skillDic
		{
			get;
			set;
		}

		[Inject]
		public IAvatarItemDic itemDic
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
		public IPassiveSkillDataPerRound passiveSkillData
		{
			get;
			set;
		}

		[Inject]
		public IBuffDic buffDic
		{
			get;
			set;
		}

		[Inject]
		public LuckyBonusResultSignal diceResult
		{
			get;
			set;
		}

		[Inject]
		public ICommonConfirm commonConfirmContext
		{
			get;
			set;
		}

		[Inject]
		public UpdateAppUISignal updateAppUI
		{
			get;
			set;
		}

		[Inject]
		public CommonSignal commonSignal
		{
			get;
			set;
		}

		[Inject]
		public ILocalizationService localizationService
		{
			get;
			set;
		}

		[Inject]
		public ICharacterInfoList characterInfoList
		{
			get;
			set;
		}

		[Inject]
		public ICommonArgs commonArgs
		{
			get;
			set;
		}

		[Inject]
		public IPitayaService pitaya
		{
			get;
			set;
		}

		[Inject]
		public IAvatarAnimationList avatarAnimations
		{
			get;
			set;
		}

		[Inject]
		public IAvatarItemDic avatarItemDic
		{
			get;
			set;
		}

		[Inject]
		public IMiniCharDic miniChars
		{
			get;
			set;
		}

		[Inject]
		public GetLuckyBonusSignal getLuckyBonus
		{
			get;
			set;
		}

		[Inject]
		public IBuyCurrencyEnvironment buyCurrencyEnvironment
		{
			get;
			set;
		}

		[Inject]
		public CommonTutorialSignal commonTutorialSignal
		{
			get;
			set;
		}

		[Inject]
		public PlayUIAnimationSignal playUIAnimationSignal
		{
			get;
			set;
		}

		[Inject]
		public UpdateAvatarProfileSignal updateAvatarProfileSignal
		{
			get;
			set;
		}

		[Inject]
		public IDiceBuffDic diceBuffDic
		{
			get;
			set;
		}

		[Inject]
		public TrackBoostSignalCrossContex trackBoostSignal
		{
			get;
			set;
		}

		[Inject]
		public TrackFunnelSignal trackFunnel
		{
			get;
			set;
		}

		[Inject]
		public IUIState uiState
		{
			get;
			set;
		}

		[Inject]
		public UpdateFightAvatarSignal updateFightAvatarSignal
		{
			get;
			set;
		}

		[Inject]
		public IActivityConfig activity
		{
			get;
			set;
		}

		[Inject]
		public MissionDoneSignal missionDone
		{
			get;
			set;
		}

		public MiniPreStartMediator()
		{
		}

		/// <summary>
		/// Every subscription here has a matching removal in TearDown, so a handler added here must
		/// also be removed there or it keeps firing after the screen closes.
		/// </summary>
		protected override void WireUp()
		{
			view.onStart += new Action(this.StartGame);
			view.onCancel += new Action(Cancel);
			view.onAvatar += new Action(OpenAvatar);
			view.onDice += new Action<int>(OnDice);
			view.onBuyCurrency += new Action(OnBuyCurrency);
			view.onBuyCoin += new Action(OnBuyCoin);
			view.onUpdateUI += new Action(OnUpdateUI);
			view.onSwitchAvatar += new Action(OnSwitcAvatar);
			diceResult.AddListener(new Action<Custem_Level_Item>(OnStartDiceResult));
			gameLoaded.AddListener(new Action(OnGameLoaded));
			updateAppUI.AddListener(new Action(SyncCoinCurrency));
			updateFightAvatarSignal.AddListener(new Action<int>(OnUpdateFightAvatar));
		}

		protected override void TearDown()
		{
			// Removing with a fresh delegate works because C# delegate equality compares target
			// and method, not instance identity.
			view.onStart -= new Action(this.StartGame);
			view.onCancel -= new Action(Cancel);
			view.onAvatar -= new Action(OpenAvatar);
			view.onDice -= new Action<int>(OnDice);
			view.onBuyCurrency -= new Action(OnBuyCurrency);
			view.onBuyCoin -= new Action(OnBuyCoin);
			view.onUpdateUI -= new Action(OnUpdateUI);
			view.onSwitchAvatar -= new Action(OnSwitcAvatar);
			gameLoaded.RemoveListener(new Action(OnGameLoaded));
			diceResult.RemoveListener(new Action<Custem_Level_Item>(OnStartDiceResult));
			updateAppUI.RemoveListener(new Action(SyncCoinCurrency));
			updateFightAvatarSignal.RemoveListener(new Action<int>(OnUpdateFightAvatar));
		}

		/// <summary>
		/// Rebuilds the whole screen each time it is shown. While a loading screen exists, it only
		/// hides the view and leaves all state untouched. Otherwise it resets the start-flow state,
		/// then fills texts, energy, stars and objectives. It picks the prepare list, overrides the
		/// title and talk for mini levels, and finally refreshes buffs, the recommendation and the
		/// cast amounts.
		/// </summary>
		public override void RefreshView()
		{
			if (LoadingHandler.CurrentInstance != null)
			{
				view.HideWhenLoading();
				return;
			}
			view.ShowAfterLoading();
			audioService.Play(AudioId.MenuAppearance, true);
			// Clears leftover start state so a bonus request from an earlier visit cannot start
			// this level.
			this._onGameLoaded = null;
			this.waitForBonus = false;
			if (LevelType.IsEventLevel(levelList.currentLevelIndex))
			{
				// Event stages count from the event area's start: index 104 with an area start of
				// 100 shows stage 5.
				view.titleText = localizationService.GetText("summer_event_stage_title", new object[]
				{
					levelList.currentLevelIndex + 1 - LevelType.EVENT_AREAR_START_LEVEL
				});
			}
			else
			{
				view.titleText = localizationService.GetText("ui_defeat_title", new object[]
				{
					levelList.currentLevelIndex + 1
				});
			}
			view.buttonText = localizationService.GetText("button_play", new object[0]);
			view.energyButtonText = localizationService.GetText("button_play", new object[0]);
			// Copies the custom level's energy into the level before GetRequiredEnergy reads it,
			// so the shown cost follows the custom level config.
			InitCustomLevel();
			view.energyAmountText = localizationService.GetText("ui_energy_prefix", new object[]
			{
				this.GetRequiredEnergy()
			});
			view.energyAmount = this.GetRequiredEnergy();
			ILevel level = levelList.level;
			int stars = user.GetStars(levelList.currentLevelIndex);
			view.SetStars(stars);
			view.SetUseEnergy(settings.useEnergySystem);
			this.InitObjectiveList();
			// custom_level is dereferenced below without a null check, so this path needs an entry
			// for the current level index.
			this.custom_level = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
			// Levels already passed, with an index below maxLevelIndex, use the retry prepare
			// list.
			if (levelList.currentLevelIndex < user.maxLevelIndex)
			{
				prepareItem = custom_level.prepareItemRetry;
			}
			else
			{
				prepareItem = custom_level.prepareItem;
			}
			LevelType.TypeID levelType = LevelType.GetLevelType(levelList.currentLevelIndex);
			if (levelType == LevelType.TypeID.Mini)
			{
				int currentMiniID = user.miniLevelData.currentMiniID;
				// When a mini character is active, the fight avatar is forced to that character.
				// The title counts the next attempt, so two recorded scores give title 3.
				if (currentMiniID > 0)
				{
					IMiniChar miniCharByID = miniChars.getMiniCharByID(currentMiniID);
					ICharacterInfo characterByMiniID = characterInfoList.GetCharacterByMiniID(currentMiniID);
					IThemeLevel themeByID = themeList.getThemeByID(characterByMiniID.themeID);
					user.avatarData.currentFightAvatarID = characterByMiniID.id;
					RefreshAvatar(characterByMiniID.id);
					int i = user.miniLevelData.GetLevelScoresByID(miniCharByID.id).Count + 1;
					view.titleText = this.localizationService.GetText("minivictory_title", new object[]
					{
						i.ToString()
					});
					themeByID.themeName = localizationService.GetText(themeByID.themeName_key, new object[0]);
					view.talkText = this.localizationService.GetText("minilevel_limit", new object[]
					{
						themeByID.themeName,
						miniCharByID.minichar_name
					});
					this.RefreshLevelProgress();
				}
			}
			// RefeshRecommend runs after the mini-level block and always sets talkText, so it
			// replaces the mini talk line set above.
			this.RefeshBuffItems(custom_level);
			view.currency = user.currency;
			view.castCurrency = 0;
			view.coin = user.coin;
			view.castCoin = 0;
			this.RefeshRecommend(custom_level);
			this.best_char = user.avatarData.GetBestChar(this.custom_level.best_char);
			InitCustomLevel();
			view.Refresh();
			// Resets per-round tracking so boosts and items from a previous attempt are not
			// carried into this one.
			uiState.victoryView.Reset();
			roundStats.extraBoostBought = 0;
			roundStats.prestartItems.Clear();
			view.SetDifficultyLabelActive(custom_level.levelDifficulty > 0);
		}

		private void RefreshLevelProgress()
		{
			List<int> levelScoreState = GetLevelScoreState(user.miniLevelData.GetLevelScoresByID(user.miniLevelData.currentMiniID));
			view.SetMiniLevelsProgress(levelScoreState);
		}

		/// <summary>
		/// Maps a score list to three slot states: 1 for each recorded score, 0 for the next slot
		/// and -1 beyond it. An empty list gives [0,-1,-1], one score gives [1,0,-1], and three or
		/// more give [1,1,1].
		/// </summary>
		private List<int> GetLevelScoreState(List<int> miniLevelScore)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < 3; i++)
			{
				int item = -1;
				if (i < miniLevelScore.Count)
				{
					item = 1;
				}
				else if (i == miniLevelScore.Count)
				{
					item = 0;
				}
				else
				{
					item = -1;
				}
				list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Does nothing until RefreshView has loaded custom_level; otherwise it makes best_char the
		/// fight avatar and shows the recommended talk line.
		/// </summary>
		public void OnSwitcAvatar()
		{
			if (this.custom_level == null)
			{
				return;
			}
			this.user.avatarData.currentFightAvatarID = this.best_char;
			this.view.talkText = string.Format(this.localizationService.GetText("start_talk_recom", new object[0]), this.avatarName);
			this.RefreshAvatar(this.user.avatarData.currentFightAvatarID);
		}

		private void AddMiniToItems(ICharacterInfo avatar, List<int> items)
		{
			int miniIDByAvatar = this.user.miniLevelData.GetMiniIDByAvatar(avatar);
			if (miniIDByAvatar > 0)
			{
				items.Add(miniIDByAvatar);
			}
		}

		/// <summary>
		/// Shows the avatar with its owned items and idle animation, then broadcasts the fight
		/// avatar id. When avatarData has no item list for the id, it falls back to that id's
		/// avatar type. The fallback writes the type into currentFightAvatarID and uses its
		/// character and items.
		/// </summary>
		private void RefreshAvatar(int avatarID)
		{
			ICharacterInfo characterByID = this.characterInfoList.GetCharacterByID(avatarID);
			List<int> itemIDOfAvatar = this.user.avatarData.GetItemIDOfAvatar(avatarID);
			if (itemIDOfAvatar == null)
			{
				int avatarType = this.user.avatarData.GetAvatarType(avatarID);
				this.user.avatarData.currentFightAvatarID = avatarType;
				characterByID = this.characterInfoList.GetCharacterByID(avatarType);
				itemIDOfAvatar = this.user.avatarData.GetItemIDOfAvatar(avatarType);
			}
			List<IAvatarItem> avatarGotItems = this.avatarItemDic.GetAvatarGotItems(itemIDOfAvatar);
			int miniIDByAvatar = this.user.miniLevelData.GetMiniIDByAvatar(characterByID);
			IAvatarAnimation animationOfType = this.avatarAnimations.GetAnimationOfType(avatarID, itemIDOfAvatar, miniIDByAvatar, "idle");
			view.RefreshShowAvatar(characterByID, avatarGotItems, miniIDByAvatar, animationOfType);
			// Dispatches currentFightAvatarID, which differs from avatarID when the fallback above
			// ran.
			this.updateAvatarProfileSignal.Dispatch(this.user.avatarData.currentFightAvatarID);
		}

		/// <summary>
		/// Compares the fight avatar's family with the level's best_char to choose the talk line.
		/// When best_char is zero or less, the avatar button is hidden and a tutorial line keyed by
		/// the level is shown instead.
		/// </summary>
		private void RefeshRecommend(ICustomLevel custom_level)
		{
			if (custom_level == null)
			{
				return;
			}
			this.view.avatarSprite = custom_level.best_char + "_tip";
			// Rounds the id down to its thousand, so 4023 becomes 4000 and every variant of a
			// character compares equal to its base id.
			int num = this.user.avatarData.currentFightAvatarID / 1000 * 1000;
			ICharacterInfo characterByID = this.characterInfoList.GetCharacterByID(custom_level.best_char);
			this.view.avatarID = custom_level.best_char;
			if (custom_level.best_char <= 0)
			{
				this.view.avatarID = 0;
			}
			this.RefreshAvatar(this.user.avatarData.currentFightAvatarID);
			this.avatarName = string.Empty;
			if (characterByID != null)
			{
				this.avatarName = characterByID.avatar_name;
			}
			if (num == custom_level.best_char)
			{
				view.talkText = string.Format(this.localizationService.GetText("start_talk_recom", new object[0]), this.avatarName);
			}
			else
			{
				view.talkText = string.Format(this.localizationService.GetText("start_talk_unrecom", new object[0]), this.avatarName);
			}
			view.switchBtText = string.Format(this.localizationService.GetText("start_swithbutton", new object[0]), this.avatarName);
			if (custom_level.best_char <= 0)
			{
				// The tutorial key is one above the level field: level 4 gives tutorial_start_5.
				this.view.talkText = this.localizationService.GetText("tutorial_start_" + (custom_level.level + 1), new object[0]);
				this.view.SetAvatatBtn(false);
			}
			else
			{
				this.view.SetAvatatBtn(true);
			}
			// Fires the avatar tutorial on one fixed level index only when the fight avatar's
			// family is not 4000.
			if (this.levelList.currentLevelIndex == 11 && num != 4000)
			{
				this.commonTutorialSignal.Dispatch("avatar_tutorial");
			}
		}

		/// <summary>
		/// Fills each prepare item with its free status, the owned count and, for positive ids, the
		/// buff's icon and description. Then it picks a tutorial by item count: one or two items
		/// trigger the buy tutorial, and exactly three below index 30 trigger the lucky-bonus
		/// tutorial.
		/// </summary>
		private void RefeshBuffItems(ICustomLevel custom_level)
		{
			List<Custem_Level_Item> list = null;
			if (custom_level != null)
			{
				list = this.prepareItem;
				for (int i = 0; i < list.Count; i++)
				{
					Custem_Level_Item custem_Level_Item = list[i];
					custem_Level_Item.isFree = IsFreeBuff(custem_Level_Item.item_id);
					int buffNumByID = user.bagpack.GetBuffNumByID(custem_Level_Item.item_id);
					// Ids of zero or less skip the buff lookup and keep their existing icon, count
					// and description.
					if (custem_Level_Item.item_id > 0)
					{
						IBuff buffById = buffDic.getBuffById(custem_Level_Item.item_id);
						custem_Level_Item.item_icon = buffById.icon;
						custem_Level_Item.num = buffNumByID;
						custem_Level_Item.item_desc = buffById.buff_desc;
					}
				}
			}
			if (list.Count < 3 && list.Count > 0)
			{
				this.commonTutorialSignal.Dispatch("buy_item_tutorial");
			}
			else if (list.Count == 3 && this.levelList.currentLevelIndex < 30)
			{
				this.commonTutorialSignal.Dispatch("luckybonus_tutorial");
			}
			view.itemdesc = localizationService.GetText("UI_prepare_pickitem", new object[0]);
			view.SetSkillItem(list);
			view.currency = user.currency;
			view.castCurrency = 0;
			view.coin = user.coin;
			view.castCoin = 0;
			// Recomputes the shown totals so they include any pending spend held in the view.
			SyncCoinCurrency();
		}

		/// <summary>
		/// Cost is zero when an active free-energy range covers the level number. Otherwise it is
		/// the level's energy, capped by replayRequiredEnergy on replays. For example, energy 5
		/// with a replay cost of 3 on a passed level gives 3.
		/// </summary>
		private int GetRequiredEnergy()
		{
			int num = (!this.GetFreeEneryStatus(this.levelList.level.levelNum)) ? this.levelList.level.energy : 0;
			if (num > 0 && this.levelList.currentLevelIndex < this.user.maxLevelIndex)
			{
				num = Mathf.Min(this.levelList.level.energy, this.settings.replayRequiredEnergy);
			}
			return num;
		}

		/// <summary>
		/// True only when freeEnergy is on and levelNum falls in an inclusive Key..Value range; 10
		/// matches the pair (10, 20), and so does 20.
		/// </summary>
		private bool GetFreeEneryStatus(int levelNum)
		{
			bool result = false;
			if (activity.freeEnergy)
			{
				foreach (KeyValuePair<int, int> current in activity.freeEnergyLevelPairs)
				{
					if (levelNum >= current.Key && levelNum <= current.Value)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}

		private void OnGameLoaded()
		{
			if (this._onGameLoaded != null)
			{
				this._onGameLoaded();
			}
		}

		/// <summary>
		/// Dispatch handlers fill the list and the ReturnValue; the view reads them right after
		/// Dispatch returns, so they must be filled synchronously.
		/// </summary>
		private void InitObjectiveList()
		{
			List<ObjectiveProgress> list = new List<ObjectiveProgress>();
			ReturnValue<string> returnValue = new ReturnValue<string>();
			levelToObjectives.Dispatch(levelList.level, list, returnValue);
			view.progress = list;
			view.objectivesDescriptionText = returnValue.value;
		}

		/// <summary>
		/// Saves the user first, then runs the energy check, which leads to BeginLevel or the
		/// lucky-bonus flow. Indexes 12 and 17 also send a funnel event with id index*100+99; index
		/// 12 gives 1299 with the text "level 13 button pushed".
		/// </summary>
		private void StartGame()
		{
			Debug.Log("MiniStartGame" + Time.time);
			UnityLogHandler.Log("BeginLevel");
			audioService.Play(AudioId.NeutralButton, true);
			this.saveUser.Dispatch(true);
			StartGameEnergySystem();
			int num = this.levelList.currentLevelIndex;
			if (num == 12 || num == 17)
			{
				int id = (num * 100) + 99;
				string data = "level " + (num + 1) + " button pushed";
				this.trackFunnel.Dispatch(id, data);
			}
		}

		/// <summary>
		/// Rebuilds this round's passive skills from the view's selection. Each selected buff
		/// except the dice id becomes a passive skill and is tracked as a boost, while every
		/// selected id, dice included, is marked in prestartItems. The dice result, if any, is
		/// added last and stored as bonusItem.
		/// </summary>
		private void initPassiveSkillData()
		{
			this.passiveSkillData.Clear();
			List<int> list = new List<int>();
			List<int> selectedBuff = this.view.getSelectedBuff();
			for (int i = 0; i < selectedBuff.Count; i++)
			{
				if (selectedBuff[i] != 10999)
				{
					list.Add(selectedBuff[i]);
					this.passiveSkillData.passiveSkillID.Add(selectedBuff[i]);
				}
				this.roundStats.prestartItems[selectedBuff[i].ToString()] = 1;
			}
			if (this.luckBonus != null)
			{
				this.passiveSkillData.passiveSkillID.Add(this.luckBonus.item_id);
			}
			this.passiveSkillData.bonusItem = this.luckBonus;
			this.AddBoostTracking(list);
		}

		/// <summary>
		/// Each tracked id sends one "buy" event per matching prepare item, with its cost and
		/// currency (costtype 1 is diamonds, anything else coins), plus a server log with amount 1.
		/// A buff missing from buffDic gives an empty tracking name.
		/// </summary>
		private void AddBoostTracking(List<int> trackingBoostID)
		{
			for (int i = 0; i < trackingBoostID.Count; i++)
			{
				int num = trackingBoostID[i];
				for (int j = 0; j < this.prepareItem.Count; j++)
				{
					Custem_Level_Item custem_Level_Item = this.prepareItem[j];
					if (num == custem_Level_Item.item_id)
					{
						IBuff buffById = this.buffDic.getBuffById(num);
						TrackBoosts.TrackBoostData data = new TrackBoosts.TrackBoostData
						{
							action_made = "buy",
							boost_name = ((buffById != null) ? buffById.tracking_name : string.Empty),
							price = custem_Level_Item.item_cost,
							currency_type = ((custem_Level_Item.costtype != 1) ? "coins" : "diamonds")
						};
						this.trackBoostSignal.Dispatch(data);
						Dictionary<string, string> dictionary = new Dictionary<string, string>();
						dictionary["type"] = ((buffById != null) ? buffById.tracking_name : string.Empty);
						dictionary["amount"] = 1.ToString();
                        this.pitaya.pushLog(dictionary);
					}
				}
			}
			// The bonus is reported as bought, at the cost of prepare slot 2, when the dice buff
			// was selected; otherwise it is reported as a free use.
			if (this.luckBonus != null)
			{
				bool flag = this.view.getSelectedBuff().Contains(10999);
				Custem_Level_Item custem_Level_Item2 = this.prepareItem[2];
				TrackBoosts.TrackBoostData data = new TrackBoosts.TrackBoostData
				{
					action_made = ((!flag) ? "use" : "buy"),
					boost_name = this.luckBonus.tracking_name,
					price = ((!flag) ? 0 : custem_Level_Item2.item_cost),
					currency_type = ((!flag) ? "free" : "diamonds")
				};
				TrackBoosts.TrackBoostData data2 = data;
				this.trackBoostSignal.Dispatch(data2);
			}
		}

		private Custem_Level_Item GetDiceItem(int item_id)
		{
			if (item_id <= 0)
			{
				return null;
			}
			return new Custem_Level_Item
			{
				item_id = this.buffDic.getBuffById(item_id).id,
				item_desc = this.buffDic.getBuffById(item_id).buff_desc,
				num = 1,
				item_name = this.buffDic.getBuffById(item_id).buff_name,
				item_icon = this.buffDic.getBuffById(item_id).icon
			};
		}

		/// <summary>
		/// With enough energy or infinite hearts, fewer than three items start the level with no
		/// bonus, while three or more go through the lucky bonus, which finishes in
		/// OnStartDiceResult. Without enough energy, it opens the energy purchase with no
		/// completion handler.
		/// </summary>
		private void StartGameEnergySystem()
		{
			int requiredEnergy = GetRequiredEnergy();
			if (this.user.energy >= requiredEnergy || this.user.HasInfiniteHeart())
			{
				if (prepareItem.Count < 3)
				{
					this.luckBonus = null;
					this.passiveSkillData.isGoldBonus = false;
					this.BeginLevel();
				}
				else
				{
					this.StartLuckBonus();
				}
			}
			else
			{
				this.buyEnergyEnvironment.completeHandler = null;
				this.managedViewEvent.Dispatch("!GetEnergy");
			}
		}

		/// <summary>
		/// Sets waitForBonus before dispatching so the result is accepted. firstLuckyBonus is true
		/// when slot 2 costs nothing and either there is no unlock table or slot 2 unlocks at this
		/// level, counted from 1 (index 9 matches an unlock of 10). Under freeLuckyBonus, any other
		/// gold bonus records today's server day of year.
		/// </summary>
		private void StartLuckBonus()
		{
			waitForBonus = true;
			List<int> selectedBuff = this.view.getSelectedBuff();
			bool flag = this.view.getSelectedBuff().Contains(10999);
			getLuckyBonus.Dispatch(flag, selectedBuff);
			passiveSkillData.isGoldBonus = flag;
			Custem_Level_Item custem_Level_Item = prepareItem[2];
			this.passiveSkillData.firstLuckyBonus = (custem_Level_Item.item_cost == 0 && ((this.settings.preItemUnlock == null) ? true : (this.settings.preItemUnlock[2] == this.levelList.currentLevelIndex + 1)));
			if (activity.freeLuckyBonus && passiveSkillData.isGoldBonus && !passiveSkillData.firstLuckyBonus)
			{
				this.user.SetFirstLuckyBonus(this.pitaya.serverDate.DayOfYear);
			}
		}

		/// <summary>
		/// The dice buff is free under freeLuckyBonus when the user's check for the server's day of
		/// year passes; all other cases defer to FreeBuffActivity.
		/// </summary>
		private bool IsFreeBuff(int item_id)
		{
			if (item_id == 10999 && this.activity.freeLuckyBonus)
			{
				return this.user.IsFirstLuckyBonus(this.pitaya.serverDate.DayOfYear);
			}
			return FreeBuffActivity.IsFreeBuff(item_id);
		}

		/// <summary>
		/// Checks energy again because OnStartDiceResult can reach this call after the first check.
		/// At full energy, the recharge time moves to at least now plus the recharge period (the
		/// activity period when energyRecharge is on), so spending from full starts a new
		/// countdown. The animation, mission and loading steps below run even if this check fails.
		/// </summary>
		private void BeginLevel()
		{
			int requiredEnergy = GetRequiredEnergy();
			if (this.user.energy >= requiredEnergy || this.user.HasInfiniteHeart())
			{
				if (this.user.energy == this.energy.maxEnergy)
				{
					int num = Alsanor.ThreadSafe.Time.EpochTime() + ((!this.activity.energyRecharge) ? this.settings.energyRechargeTimeSeconds : this.settings.energyRechargeTimeSecondsAct);
					if (this.user.nextEnergyAt < num)
					{
						this.user.nextEnergyAt = num;
					}
				}
				if (!this.user.HasInfiniteHeart())
				{
					this.user.energy -= requiredEnergy;
				}
				this.user.myPageData.AddPuzzleNum();
				this.saveUser.Dispatch(true);
				this.updateAppUI.Dispatch();
			}
			this.playUIAnimationSignal.Dispatch(UIAnimationID.APP_FLY_HEART);
			this.missionDone.Dispatch(new MissionVO(12, 0, 1, false));
			// Marks loading, then after a 2.3 second delay on the main thread builds the passive
			// skills, settles the pending spend and asks for the game to load.
			NGUITools.IsLoading = true;
			Loom.QueueOnMainThread(delegate
			{
				initPassiveSkillData();
				if (this.view.castCoin != 0 || this.view.castCurrency != 0)
				{
					// The spend goes to the server only when the view holds a nonzero cast amount,
					// labelled by GetTradeSource.
					this.pitaya.syncEcnomicLaw(this.user.ConsumeCoinAndCurrency(this.view.castCoin, this.view.castCurrency), GetTradeSource(), null);
				}
                this.managedViewEvent.Dispatch("!LoadingGame");

            }, 2.3f);
		}

		/// <summary>
		/// Builds "PreLv" plus the index, a colon and the comma-joined selection: index 7 with
		/// buffs 101 and 10999 gives "PreLv7:101,10999", and no selection gives "PreLv7:".
		/// </summary>
		private string GetTradeSource()
		{
			List<int> selectedBuff = this.view.getSelectedBuff();
			StringBuilder stringBuilder = new StringBuilder("PreLv");
			stringBuilder.Append(this.levelList.currentLevelIndex);
			stringBuilder.Append(":");
			for (int i = 0; i < selectedBuff.Count; i++)
			{
				if (i > 0)
				{
					stringBuilder.Append(",");
				}
				stringBuilder.Append(selectedBuff[i].ToString());
			}
			return stringBuilder.ToString();
		}

		private void StartGameLifeSystem()
		{
			if (this.user.lives > 0)
			{
				this.managedViewEvent.Dispatch("!Start");
				return;
			}
			this.buyLivesEnvironment.completeHandler = delegate
			{
				this.managedViewEvent.Dispatch("!Start");
			};
			this.managedViewEvent.Dispatch("!AddLives");
		}

		/// <summary>
		/// Resets the level button, then sends a mini-specific cancel for mini levels and a plain
		/// close otherwise; both events carry the screen id prefix.
		/// </summary>
		private void Cancel()
		{
			this.audioService.Play(AudioId.NeutralButton, true);
			this.commonSignal.Dispatch("ResetLevelBt", true);
			LevelType.TypeID levelType = LevelType.GetLevelType(this.levelList.currentLevelIndex);
			if (levelType == LevelType.TypeID.Mini)
			{
				this.managedViewEvent.Dispatch(this._screenId + "!MiniCancel");
				return;
			}
			this.managedViewEvent.Dispatch(this._screenId + "!Close");
		}

		private void OpenAvatar()
		{
			this.uiState.avatarState.recommandAvatarID = this.best_char;
			this.uiState.avatarState.isCancel = false;
			this.managedViewEvent.Dispatch(this._screenId + "!ShowAvatar");
		}

		/// <summary>
		/// Ignores results unless a bonus request is pending. Clearing the flag first means a
		/// repeated result cannot begin the level twice.
		/// </summary>
		private void OnStartDiceResult(Custem_Level_Item result)
		{
			if (this.waitForBonus)
			{
				this.waitForBonus = false;
				this.luckBonus = result;
				this.BeginLevel();
			}
		}

		/// <summary>
		/// Stores the tapped item id in commonArgs for the dice screen to read, then opens that
		/// screen.
		/// </summary>
		private void OnDice(int item_id)
		{
			this.commonArgs.AddArg("LastDiceItem", item_id);
			this.managedViewEvent.Dispatch(this._screenId + "!ShowDice");
		}

		/// <summary>
		/// Sets the payment reason first, then shows a confirm dialog whose callback opens the
		/// currency purchase with a completion handler that ignores the result.
		/// </summary>
		private void OnBuyCurrency()
		{
			TrackPayment.currentReason = "lucky_bonus";
			this.commonConfirmContext.descLabel = this.localizationService.GetText("code_noenough_dia", new object[0]);
			this.commonConfirmContext.icon = "hud_d_icon";
			this.commonConfirmContext.num = 0;
			this.commonConfirmContext.state = 2;
			this.commonConfirmContext.callback = delegate
			{
				this.buyCurrencyEnvironment.completeHandler = delegate(bool success)
				{
				};
				this.managedViewEvent.Dispatch("!AddCurrency");
			};
			this.managedViewEvent.Dispatch("!ShowCommonView");
		}

		/// <summary>
		/// Like OnBuyCurrency, but for coins, with the coin purchase's completion handler cleared.
		/// </summary>
		private void OnBuyCoin()
		{
			TrackPayment.currentReason = "out_of_coins";
			this.commonConfirmContext.descLabel = this.localizationService.GetText("code_noenough_coin", new object[0]);
			this.commonConfirmContext.icon = "hud_c_icon";
			this.commonConfirmContext.num = 0;
			this.commonConfirmContext.state = 2;
			this.commonConfirmContext.callback = delegate
			{
				this.buyCoinEnvironment.completeHandler = null;
				this.managedViewEvent.Dispatch("!AddCoin");
			};
			this.managedViewEvent.Dispatch("!ShowCommonView");
		}

		private void OnUpdateUI()
		{
			SyncCoinCurrency();
		}

		/// <summary>
		/// Shown totals are the real balances plus the view's pending cast amounts; because
		/// RefreshView zeroes those amounts, the totals match the balances when the screen opens.
		/// </summary>
		private void SyncCoinCurrency()
		{
			user.showCurrency = user.currency + view.castCurrency;
			user.showCoin = user.coin + view.castCoin;
			view.currency = user.showCurrency;
			view.coin = user.showCoin;
		}

		/// <summary>
		/// Overrides the level's energy cost with the custom level's value; levels without an entry
		/// keep their own.
		/// </summary>
		private void InitCustomLevel()
		{
			ICustomLevel itemByLevel = customLevelDic.GetItemByLevel(levelList.currentLevelIndex);
			ILevel level = levelList.level;
			if (itemByLevel != null)
			{
				level.energy = itemByLevel.energy;
			}
		}

		/// <summary>
		/// Redraws the avatar whenever another screen changes it, but refreshes prepare items only
		/// while this screen is visible or in the background.
		/// </summary>
		private void OnUpdateFightAvatar(int fightAvatarID)
		{
			RefreshAvatar(fightAvatarID);
			if (_viewState == UIFlow.ViewState.Visible || _viewState == UIFlow.ViewState.Background)
			{
				RefeshBuffItems(custom_level);
			}
		}
	}
}
