/*
 * Offers the player a continue. Refresh sets the title and spawns a Spine animation frozen on its
 * "down" clip, which is released one second later into a looping clip, and Remove destroys it. The
 * button handlers lock the UI and raise the continue, buy-continue or resume events after a short
 * delay.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ClimberContinueView : WireableView, IClimberContinueView
    {
        public UILabel titleLabel;
        public UILabel priceLabel;

		public ObjectiveCollectionView objectiveIconContainer;

		public UISprite discountSprite;

		public float boostIconOffset;
		private Spine.Unity.SkeletonAnimation continueAni;
		public UnityEngine.Transform animContainer;
		
      
        public event System.Action onBuyContinue;
        public event System.Action onContinue;
		public event System.Action onResumeGame;


        public string titleText{ get; set; }

		public void OnEsc()
		{
			OnContinue ();
		}

		public override void Remove()
		{
			if (continueAni != null)
			{
				NGUITools.DestroyImmediate(continueAni.gameObject);
				continueAni = null;
			}
		}

		public override void Refresh()
		{
			titleLabel.text = titleText;
			// Each call instantiates another copy, and only the latest one is held in continueAni
			// for Remove to destroy.
			GameObject tempAni = PrefabAssetPath.GetInstance ( "Prefabs/UI/Spine_Prefab/continue", animContainer);
			tempAni.SetActive(true);
			continueAni = tempAni.GetComponent<Spine.Unity.SkeletonAnimation> ();
			// A time scale of 0 holds the first frame of "down" until PlayFailAnimation resumes it
			// after the one-second Invoke.
			continueAni.timeScale = 0;
			continueAni.state.SetAnimation(0, "down", false);
			base.Invoke("PlayFailAnimation",1f);
		}
		
		private void PlayFailAnimation()
		{
			// Guards against Remove having run during the one-second wait. "loop" is queued 1.4 s
			// after "down" resumes.
			if( continueAni != null)
			{
				continueAni.timeScale = 1;
				continueAni.state.AddAnimation(0,"loop",true,1.4f);
			}
		}

        public void Init(System.Collections.Generic.IList<ObjectiveProgress> progress)
        {
            objectiveIconContainer.InitIcons(progress, false);
        }

		private void SetStars(UIWidget stars, float offset)
		{
			Vector3 pos = stars.transform.localPosition;
			pos.x = offset;
			stars.transform.localPosition = pos;
		}

        public void SetPrice(int price, bool isDiscount)
        {
            // A price of 0 shows the literal text "Free" instead of a number.
            if (price == 0)
            {
                priceLabel.text = "Free";
            }
            else
            {
                priceLabel.text = price.ToString();
            }

            discountSprite.gameObject.SetActive(isDiscount);
        }

        public void OnContinue()
        {
			if (onContinue != null)
			{
				// The UI stays locked for 2 s while the handler fires after 0.2 s; with no
				// subscriber, nothing is locked.
				NGUIMask.CurrentInstance.LockUI(2);
				StartCoroutine(DelayInvoke(onContinue, 0.2f));
			}
        }

		public void Restart()
		{
			NGUIMask.CurrentInstance.LockUI(3);
			StartCoroutine(DelayRestart());
		}

		
		private System.Collections.IEnumerator DelayRestart(){
			if(continueAni != null && continueAni.gameObject.activeInHierarchy && continueAni.state != null)
			{
				continueAni.state.SetAnimation(0, "retry", false);
			}
			yield return new WaitForSeconds(1.5f);
			onResumeGame ();
		}

		void OnDestroy()
		{
			ResourcesReloadManager.RemoveAllGafMovies(gameObject);
		}

        public void OnBuyContinue()
        {
			if (onBuyContinue != null)
			{
				NGUIMask.CurrentInstance.LockUI(2);
				StartCoroutine(DelayInvoke(onBuyContinue, 0.2f));
			}
        }
    }
}
