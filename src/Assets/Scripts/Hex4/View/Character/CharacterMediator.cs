/*
 * Drives the companion character view from game signals. At game start the character is marked
 * visible and its state is set to skill or idle from the companion's readiness. The fight avatar,
 * its owned item ids and its mini id are then resolved, and the view is refreshed with the
 * matching animation. At game end the character moves off and its expression resets. Animation
 * requests look up the animation the same way and record the new state on the companion; the
 * view's default-animation event returns it to looping idle.
 */
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class CharacterMediator : OrientatedMediator<ICharacterView>
	{	
		#region injects
		[Inject]
		public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }
		
		[Inject]
		public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }
		
		[Inject]
		public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimationSignal { get; set; }
		
		[Inject]
		public StartGameSignal startGame { get; set; }
		
		[Inject]
		public GameEndedSignal gameEnded { get; set; }
		
		[Inject]
		public ITutorial tutorial { get; set; }
		
		[Inject]
		public IUser user { get; set;}
		
		[Inject]
		public ICharacterInfoList avatarInfoList { get; set; }
		
		[Inject]
		public IAvatarItemDic avatarItemDic { get; set; }
		
		[Inject]
		public IAvatarAnimationList animationList { get; set; }
		
		[Inject]
		public ICompanion companion { get; set; }


		#endregion

		/// <summary>
		/// Set at game start and cleared at game end; charge-position updates happen only while it
		/// is set and no tutorial is active.
		/// </summary>
		bool _isVisible;
		
		public override void OnRegister()
		{
			showCompanionAtPositionSignal.AddListener(OnShowCompanionCharacter);
			setCompanionCharacterStateSignal.AddListener(SetCompanionCharacterState);
			setCompanionCharacterAnimationSignal.AddListener(SetCompanionCharacterAnimation);
			startGame.AddListener(OnGameStart);
			gameEnded.AddListener(OnGameEnded);
			base.OnRegister();
		}
		
		public override void OnRemove()
		{
			showCompanionAtPositionSignal.RemoveListener(OnShowCompanionCharacter);
			setCompanionCharacterStateSignal.RemoveListener(SetCompanionCharacterState);
			setCompanionCharacterAnimationSignal.RemoveListener(SetCompanionCharacterAnimation);
			startGame.RemoveListener(OnGameStart);
			gameEnded.RemoveListener(OnGameEnded);
			base.OnRemove();
		}
		
		/// <summary>
		/// View event hooks are attached here and detached in TearDown, separately from the signal
		/// listeners added in OnRegister.
		/// </summary>
		protected override void WireUp()
		{
			view.PlayDefaultAnimation += HandlePlayDefaultAnimation;
			base.WireUp();
		}

		protected override void TearDown()
		{
			view.PlayDefaultAnimation -= HandlePlayDefaultAnimation;
			base.TearDown();
		}
		
		void OnGameStart()
		{
			_isVisible = true;
			
            companion.currentState = "idle";
            if (companion.state == CompanionState.Ready)
            {
                companion.currentState = "skill";
            }
			int currentAvatarID = user.avatarData.currentFightAvatarID;
			ICharacterInfo avatar = avatarInfoList.GetCharacterByID(currentAvatarID);
			List<int> items = user.avatarData.GetItemIDOfAvatar(avatar.id);
			int miniID = user.miniLevelData.GetMiniIDByAvatar(avatar);
			
            // The state chosen above selects the animation.
            IAvatarAnimation animation = animationList.GetAnimationOfType(user.avatarData.currentFightAvatarID, items, miniID, companion.currentState);
            
			List<int> allItems = new List<int>(avatar.getItemsID());
			bool isMiniGot = user.miniLevelData.isMapMiniGot(avatar.miniChar);
			// A full set needs the owned item count to equal the avatar's total item count and the
			// map mini to be collected; for example, 4 of 4 items without the mini is not a full
			// set.
			if (allItems.Count == items.Count && isMiniGot != false)
			{
				view.isFullSet = true;
			} else {
				view.isFullSet = false;
			}
			view.avatarID = avatar.id;
			view.RefreshAvatar(avatar, items, miniID, animation);
		}

		void OnGameEnded()
		{
			// Moves to the off position with no delay and no callback.
			view.SetCharacterPosition(CharacterPosition.off, 0.0f, null);
			view.SetCharacterExpression(CharacterState.idle, false);
			_isVisible = false;
		}
		
		void OnShowCompanionCharacter(CharacterPosition position, float delay, System.Action callback)
		{
			view.SetCharacterPosition(position, delay, callback);
		}
		
		void SetCompanionCharacterState(CharacterState state, bool playOnce)
		{
			view.SetCharacterExpression(state, playOnce);
			if (!tutorial.isActive && _isVisible)
			{
				view.SetCompanionChargePosition(state);
			}
		}
		
		void SetCompanionCharacterAnimation(string state, bool isLoop)
		{
            // A request for the state already recorded is ignored, so the view is not called again
            // for it.
            if (companion.currentState == state)
            {
                return;
            }
			int currentAvatarID = user.avatarData.currentFightAvatarID;
			ICharacterInfo avatar = avatarInfoList.GetCharacterByID(currentAvatarID);
			List<int> items = user.avatarData.GetItemIDOfAvatar(avatar.id);
			int miniID = user.miniLevelData.GetMiniIDByAvatar(avatar);
			IAvatarAnimation animation = animationList.GetAnimationOfType(user.avatarData.currentFightAvatarID, items, miniID, state);
            // The state is recorded before the view call, so later requests compare against it.
            companion.currentState = state;
			view.SetCompanionAnimation(items, miniID, animation, isLoop);
		}

		void HandlePlayDefaultAnimation()
		{
			int currentAvatarID = user.avatarData.currentFightAvatarID;
			ICharacterInfo avatar = avatarInfoList.GetCharacterByID(currentAvatarID);
			List<int> items = user.avatarData.GetItemIDOfAvatar(avatar.id);
			int miniID = user.miniLevelData.GetMiniIDByAvatar(avatar);
			// Same lookup as SetCompanionCharacterAnimation, but fixed to idle and looping, and
			// without the same-state check.
			IAvatarAnimation animation = animationList.GetAnimationOfType(user.avatarData.currentFightAvatarID, items, miniID, "idle");
            companion.currentState = "idle";
            view.SetCompanionAnimation(items, miniID, animation, true);
		}
	}
}
