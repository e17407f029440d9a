/*
 * Plays an intro story: a GAF movie chosen by system language, paired with a curtain Animation.
 * Awake parks the movie on frame 1 and registers a trigger 40 frames before its end. When that
 * trigger fires, or Skip is pressed, the closing curtain clip plays, onAnimationEnd is raised, and
 * the GAF movies are released 0.9 s later. Play shows the skip button after 2 s.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;

namespace Alsanor.Hex4 {
	public class StoryPlayer : MonoBehaviour, IStoryPlayer {

		public GAFMovieClip mc;
		public GAFMovieClip mc_en;
		private GAFMovieClip currentMC;
		public Animation curtainAnimation;
		public GameObject skipBt;

		public event System.Action<bool> onAnimationEnd 	= delegate {};
		private bool isLock = false;

		void Awake()
		{
			///set animation to default
			var lang = Alsanor.Utils.Language.SystemLanguageISOCode(Application.systemLanguage);
			// Japanese systems use mc; every other language uses mc_en.
			var isJapanese = lang.Equals("jp") ? true : false;
			if(isJapanese)
			{
				currentMC = mc;
			}
			else
			{
				currentMC = mc_en;
			}
			// E.g. a movie with 400 frames fires OnTrigger on frame 360.
			var tmp = currentMC.getFramesCount ();
			currentMC.gotoAndStop(1);
			currentMC.addTrigger (OnTrigger, tmp - 40); 
			curtainAnimation.gameObject.SetActive(true);
			// The opening clip is held at speed 0 and time 0, so it shows its first pose until
			// Play sets the speed to 1.
			curtainAnimation["story_1_1"].speed = 0;
			curtainAnimation["story_1_1"].time = 0;
			skipBt.SetActive (false);
		}

		/// <summary>
		/// Removes its own trigger first so it fires once, then closes the curtain and reports a
		/// normal, unskipped end.
		/// </summary>
		void OnTrigger(GAFInternal.Core.GAFBaseClip bmc) {
			var tmp = currentMC.getFramesCount ();
			currentMC.removeTrigger (OnTrigger,tmp-40);

			curtainAnimation["story_1_2"].speed = 1;
			curtainAnimation["story_1_2"].time = 0;
			curtainAnimation.Play("story_1_2", PlayMode.StopAll);
			StartCoroutine(DelayRemove());
			onAnimationEnd(false);
		}

		IEnumerator DelayRemove() {
			yield return new WaitForSeconds(0.9f);
			DestroyAllGAF();
		}

		void OnAnimationEnd(GAFInternal.Core.IGAFMovieClip mc) {
			GAFMovieClip ga = (GAFMovieClip)mc;
			ga.on_stop_play -= OnAnimationEnd;
		}

		public void Play() {
			curtainAnimation["story_1_1"].speed = 1;
			curtainAnimation["story_1_1"].time = 0;
			currentMC.gotoAndPlay(1);
			curtainAnimation.Play("story_1_1", PlayMode.StopAll);
			Loom.QueueOnMainThread (() => {
				skipBt.SetActive(true);
			}, 2);
		}

		public void Stop() {}

		/// <summary>
		/// isLock turns repeated taps into no-ops. The work is queued through Loom 0.25 s later; it
		/// jumps the movie to frame 320, closes the curtain and reports a skipped end.
		/// </summary>
		public void Skip() {
			if(isLock) return;
			isLock = true;

			Loom.QueueOnMainThread (() => {	
				currentMC.removeTrigger(OnTrigger, 320);
				currentMC.gotoAndPlay(320);
				curtainAnimation["story_1_2"].speed = 1;
				curtainAnimation["story_1_2"].time = 0;
				curtainAnimation.Play("story_1_2", PlayMode.StopAll);
				StartCoroutine(DelayRemove());
				onAnimationEnd(true);
			}, 0.25f);
		}
					
		public void DeleteGAF(GAFMovieClip mc) {
			if (mc != null) {
				ResourcesReloadManager.RemoveAllGafMovies(mc.gameObject);
			}
		}
			
		void DestroyAllGAF() {
			DeleteGAF(mc);
			DeleteGAF(mc_en);
		}

		void OnDestroy()
		{
			ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
		}

	}
}
