/*
 * Drives a reward dice popup. Refresh resets the dice panel and loads one GAF bonus animation,
 * chosen by the first-time flag or the bonus item's rarity. SetDiceResult then either swaps
 * straight to the result panel or starts two coroutines: one plays that animation, the other later
 * fires the result panel's Show trigger. The loaded movie field is shared state: PlayMovie starts
 * it, Replay keeps it looping, and Remove releases it through UnloadBonusAnim. Start and cancel
 * clicks reach listeners through the StartDice and onCancel events, which begin with empty
 * delegates so they can be invoked without a null check.
 */
using UnityEngine;
using System.Collections;
using Alsanor.Foundation;
using shaco;
using GAF.Core;

namespace Alsanor.Hex4 {
	public class StartDiceView : WireableView, IStartDiceView {

		private const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
		private const string ANIMATION_STATE_TRIGGER_SHOW = "Show";

		public GameObject dice;
		public GameObject result;

		public UISprite item_sprite_m;
		public UISprite item_sprite;
		public UILabel item_name;
		public UISprite item_bg;

		public GAFMovieClip movie;

		public event System.Action StartDice = delegate {};
		public event System.Action onCancel = delegate {};

		public Custem_Level_Item bonusItem { private get; set; }
		public bool isFirstTime { private get; set; }

		public IAudioService audioService { private get; set; }
	#region implementation
		/// <summary>
		/// Puts the dice panel back at scale one and white, then loads a fresh bonus animation;
		/// bonusItem must be set before this runs.
		/// </summary>
		public override void Refresh() {
			result.gameObject.SetActive(false);
			dice.gameObject.SetActive(true);
			ResetState(dice);

			///reload anim
			LoadAnimRes(bonusItem.rare);
		}

		/// <summary>
		/// The first-time flag takes priority over rarity. Rarity 3 gives the silver variant,
		/// anything above 3 gold, and everything else normal; e.g. rare 5 with isFirstTime false
		/// loads RundamBonus_premium_gold. If the prefab or instance is missing, the method returns
		/// early and leaves movie as it was.
		/// </summary>
		void LoadAnimRes(int bonusRare)
		{
			//normal动画，firstTime动画，premiumDice动画 分三种情况
			int premiumDice = 0;

			var isPremium = "normal";
			if(isFirstTime)
			{
				isPremium = "first";
			}
			else if(bonusRare == 3)
			{
				isPremium = "premium_silver";
				premiumDice = 1;
			}
			else if(bonusRare > 3)
			{
				isPremium = "premium_gold";
				premiumDice = 2;
			}

			var tmpObj = ResourcesEx.LoadResourcesOrLocal("Prefabs/UI/NGUI/LuckyBonus/RundamBonus_"+ isPremium) as GameObject;
			if (tmpObj == null) {
				return;
			}
			var premiumAnim = Instantiate(tmpObj) as GameObject;
			if (premiumAnim == null) {
				return;
			}
			var preTrans = premiumAnim.transform;
			preTrans.parent = transform;
			movie = premiumAnim.GetComponent<GAFMovieClip>();
			if(movie == null)
				Destroy(premiumAnim);
			// Auto play is turned off, so the movie only starts when PlayMovie calls gotoAndPlay.
			movie.settings.playAutomatically = false;
			preTrans.localScale = Vector3.one;
			preTrans.localPosition = new Vector3(-465,550);
		}

		void ResetMovie()
		{
			UnloadBonusAnim();
			item_sprite_m.gameObject.SetActive(false);
		}

		/// <summary>
		/// Waits 1 s, plays the LuckyBonus sound, waits 0.5 s more, then starts the movie with
		/// Replay hooked to its stop event. The item sprite's dice_item clip starts 19 s later on
		/// the first-time path or 0.3 s later otherwise. The clip is rewound to time 0 so a
		/// repeated run starts from the beginning.
		/// </summary>
		IEnumerator PlayMovie()
		{
			yield return new WaitForSeconds(1.0f);
			audioService.Play(AudioId.LuckyBonus, true);
			yield return new WaitForSeconds(0.5f);
			movie.on_stop_play += Replay;
			movie.gameObject.SetActive(true);
			movie.gotoAndPlay(1);
			if(isFirstTime) {
				yield return new WaitForSeconds(19f);
			} else {
				yield return new WaitForSeconds(0.3f);
			}

			item_sprite_m.gameObject.SetActive(true);
			item_sprite_m.GetComponent<Animation>()["dice_item"].time = 0;
			item_sprite_m.GetComponent<Animation>().Play(); 
		}

		/// <summary>
		/// Runs each time the movie stops and restarts it from a fixed frame rather than frame 1,
		/// using a different frame for the first-time movie, so playback keeps looping.
		/// </summary>
		void Replay(GAFInternal.Core.IGAFMovieClip mc_param)
		{
			if(isFirstTime) movie.gotoAndPlay(405);
			else movie.gotoAndPlay(21);
		}

		/// <summary>
		/// Unloads the bonus movie and hides the item sprite, so the next Refresh starts from a
		/// clean state.
		/// </summary>
		public override void Remove() {
			ResetMovie();
		}

		public void OnStart() {
			StartDice.Invoke();
		}

		public void OnCancel() {
			onCancel.Invoke();
		}

		public void SetDiceResult(Custem_Level_Item item)
		{
			SetDiceResult(item,true);
		}

		/// <summary>
		/// Releases the movie's GAF data through ResourcesReloadManager and clears the field so a
		/// later Refresh can load a new one; does nothing when no movie is loaded.
		/// </summary>
		void UnloadBonusAnim()
		{
			if(movie != null)
			{
				ResourcesReloadManager.RemoveAllGafMovies(movie.gameObject);
				movie = null;
				ResourcesReloadManager.Instance.ClearGAF();
			}
		}

		//骰子出结果,是否使用动画
		public void SetDiceResult(Custem_Level_Item item,bool anim) {
			// If the result panel is already showing or anim is false, the panels swap at once.
			// Otherwise the dice stays up while PlayMovie runs and SwitchWindow reveals the result
			// after its delay. The labels and sprites below are set immediately in both cases.
			if (result.gameObject.activeSelf || !anim) {
				result.gameObject.SetActive(true);
				dice.gameObject.SetActive(false);
			} else {
				StartCoroutine(PlayMovie());
				StartCoroutine(SwitchWindow(null, result.gameObject));
			}
			
			item_sprite_m.spriteName = item.item_icon;
			item_sprite.spriteName = item.item_icon;
			item_sprite.MakePixelPerfect();
			item_name.text = item.item_name;
			
			// Uses the same rarity bands as LoadAnimRes: 3 gives rare_s, above 3 gives rare_g, and
			// anything lower gives rare_n.
			if (item.rare == 3) {
				item_bg.spriteName = "rare_s";
			} else if (item.rare > 3){
				item_bg.spriteName = "rare_g";
			} else {
				item_bg.spriteName = "rare_n";
			}
		}

		void Close() {
			onCancel.Invoke();
		}
	#endregion

		/// <summary>
		/// Waits out the movie (21 s the first time, 2.3 s otherwise), hides oldOne if one is given
		/// and allows 0.3 s for that, then fires Show on newOne. SetDiceResult passes null, so only
		/// the Show step runs.
		/// </summary>
		IEnumerator SwitchWindow(GameObject oldOne, GameObject newOne) {
			if(isFirstTime) {
				yield return new WaitForSeconds(21f);
			} else {
				yield return new WaitForSeconds(2.3f);
			}
			if (oldOne != null) {
				TriggerAnimation(oldOne, ANIMATION_STATE_TRIGGER_HIDE);
				yield return new WaitForSeconds(0.3f);              // hide时间占用
			}

			TriggerAnimation(newOne, ANIMATION_STATE_TRIGGER_SHOW);
		}

		void ResetState(GameObject obj) {
			obj.transform.localScale = Vector3.one;
			var widget = obj.GetComponent<UIWidget>();
			if (widget) {
				widget.color = Color.white;
			}
		}

		/// <summary>
		/// Clears both triggers before setting the requested one, so a Hide or Show still pending
		/// from an earlier call cannot fire afterwards. An object without an Animator is left
		/// untouched and not even activated.
		/// </summary>
		void TriggerAnimation(GameObject obj, string trigger) {
			var animator = obj.GetComponent<Animator>();
			if (animator == null) {
				return;
			}
			
			obj.SetActive(true);
			animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
			animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
			animator.SetTrigger(trigger);
		}

		/// <summary>
		/// Releases any GAF movies still under this object when it is destroyed.
		/// </summary>
		void OnDestroy()
		{
			ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
		}
	}
}
