/*
 * Drives the level-unlock popup, which offers payment in either coins or friend points. The cost
 * comes from the ILevelUnlock config found for uiState.unlockLevel.currentUnlockLevel. The first
 * button press checks the balance and switches the view to a confirm step or to an out-of-funds
 * message. The confirm press checks again, deducts, saves and dispatches UnlockLevelSignal, and
 * every confirm path closes the popup afterwards.
 */
using UnityEngine;
using Pitaya;
using Pitaya.Services;

namespace Alsanor.Hex4
{
	public class LevelUnlockMediator : ManagedMediator<ILevelUnlockView>
	{
		private const string UI_EVENT_START_GAME = "!UnlockLevel";

		public LevelUnlockMediator ()
		{
		}


		[Inject]
		public IUser user {get;set;}
		
		[Inject]
		public ManagedViewEventSignal managedViewEvent {get;set;}
		
		[Inject]
		public ICommonConfirm commonConfirmComtext {get;set;}
		
		[Inject]
		public ILevelUnlockList levelUnlockList {get;set;}
		
		[Inject]
		public SaveUserSignal saveUser{get;set;}

		[Inject]
		public ILocalizationService localizationService { get; set; }

		[Inject]
		public IPitayaService pitaya { get; set; }
		
		[Inject]
		public IUIState uiState { get; set; }
		
		[Inject]
		public UnlockLevelSignal unlockLevelSignal {get;set;}

		[Inject]
		public IBuyCoinEnvironment buyCoinEnvironment {get;set;}

		protected override void WireUp ()
		{
			view.onCancel += Cancel;
			view.unlockWithCoin += UnlockWithCoin;
			view.unlockWithFP += UnlockWithFriendPoint;
			view.confirUnlockWithFP += ConfirmUnlockWithFP;
			view.confirUnlockWithCoin += ConfirmUnlockWithCoin;
		}

		protected override void TearDown ()
		{
			view.onCancel -= Cancel;
			view.unlockWithCoin -= UnlockWithCoin;
			view.unlockWithFP -= UnlockWithFriendPoint;
			view.confirUnlockWithFP -= ConfirmUnlockWithFP;
			view.confirUnlockWithCoin -= ConfirmUnlockWithCoin;
		}



		override public void RefreshView ()
		{
			base.RefreshView ();
			audioService.Play(AudioId.MenuAppearance,true);
			// A missing config yields costs of 0, so the labels show 0 rather than failing.
			string costFP,costCoin,haveFP;
			int u_friendPoint = GetUnlockFriendPoint();
			costFP = u_friendPoint.ToString();
			int u_coin = GetUnlockCoin();
			costCoin = u_coin.ToString();
			haveFP = user.friendPoint.ToString();
			view.costFP = localizationService.GetText("ui_level_lock_button_num",costFP);
			view.costCoin = costCoin;
			view.totalFP = localizationService.GetText("ui_level_lock_button_num",haveFP);
			view.confirmFP = localizationService.GetText("ui_level_lock_fp_confirm_subtitle_num",costFP);
			view.confirmCoin = localizationService.GetText("ui_level_lock_coin_confirm_subtitle_num",costCoin);

			view.Refresh ();
		}

		private void Cancel ()
		{
			managedViewEvent.Dispatch("!Cancel");
		}

		private ILevelUnlock GetUnlockConfig ()
		{
			// Looked up on every call, so each check uses whichever level uiState currently names.
			// Returns null when the list has no config for it.
			return levelUnlockList.GetLevelUnlockConfig (uiState.unlockLevel.currentUnlockLevel);
		}
		
		private int GetUnlockFriendPoint()
		{
			ILevelUnlock config = GetUnlockConfig ();
			if (config != null) {
				return config.needFriendPoint;
			}
			return 0;
		}
		
		private int GetUnlockCoin()
		{
			ILevelUnlock config = GetUnlockConfig ();
			if (config != null) {
				return config.needCoin;
			}
			return 0;
		}
		
		
		private void UnlockWithCoin()
		{
			// Only decides which step the view shows; nothing is deducted here. A null config
			// leaves the view unchanged.
			int u_coin = user.coin;
			ILevelUnlock config = GetUnlockConfig ();
			if (config != null) 
			{				
				if(u_coin >= config.needCoin)
				{
					view.SwitchToCoin();
				}
				else
				{
					view.ShowOutOf(localizationService.GetText("ui_level_lock_coin_not_enough_subtitle"),
					               localizationService.GetText("ui_level_lock_coin_not_enough_text")
					                );
				}				
			}			
		}
		
		private void ConfirmUnlockWithCoin()
		{
			int u_coin = user.coin;
			ILevelUnlock lockConfig = GetUnlockConfig ();
			if (lockConfig != null) 
			{
				// The balance is checked again because it may have changed since the first step.
				// When it is short or the config is null, nothing is charged, yet Cancel below
				// still closes the popup.
				if(u_coin >= lockConfig.needCoin)
				{
					SubtractCoin(lockConfig.needCoin);	
					saveUser.Dispatch(false);
					// The unlock signal is queued on the main thread with a 0.4 delay, so it fires
					// after the popup's Cancel has been dispatched. The lambda captures lockConfig
					// for its levelNO.
					Loom.QueueOnMainThread(()=>{unlockLevelSignal.Dispatch(lockConfig.levelNO);},0.4f);
				}
			}
			Cancel();
			
		}
		
		private void ConfirmUnlockWithFP()
		{
			int u_friendPoint = user.friendPoint;
			ILevelUnlock lockConfig = GetUnlockConfig ();
			if (lockConfig != null) 
			{
				if(u_friendPoint >= lockConfig.needFriendPoint)
				{
					// Friend points are subtracted directly on the user, unlike coins, which go
					// through HandleCoin and a server sync.
					user.friendPoint -= lockConfig.needFriendPoint;
					saveUser.Dispatch(false);
					Loom.QueueOnMainThread(()=>{unlockLevelSignal.Dispatch(lockConfig.levelNO);},0.4f);
				}
			}
			Cancel();
		}
		
		private void SubtractCoin(int subNum)
		{
			// HandleCoin is given the negated cost, and its result is synced with a reason built
			// from the next level number, e.g. maxLevelIndex 29 gives "UnlockLevel30".
			pitaya.syncEcnomicLaw(user.HandleCoin(0, 0 - subNum, 0), "UnlockLevel"+(user.maxLevelIndex+1),null);
		}

		private void UnlockWithFriendPoint ()
		{
			int u_friendPoint = user.friendPoint;
			ILevelUnlock config = GetUnlockConfig();
			if (config != null)
			{
				// Mirrors UnlockWithCoin for friend points: enough points switches to the confirm
				// step, otherwise the view shows the shortage message.
				if(u_friendPoint >= config.needFriendPoint)
				{
					view.SwitchToFP();
				}
				else
				{
					view.ShowOutOf(localizationService.GetText("ui_level_lock_fp_not_enough_subtitle"),
					               localizationService.GetText("ui_level_lock_fp_not_enough_text")
					               );
				}
			}
		}
	}
}
