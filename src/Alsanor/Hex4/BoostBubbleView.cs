/*
 * A boost popup bubble that shows a text and an icon, raises accept and cancel as events, and lays
 * out its buttons by whether the boost needs selections and can be cancelled. SetLayout hides a
 * particle object, and accepting or cancelling shows it again before the matching event fires.
 * After Init the bubble is inactive until the visible property turns it on.
 */
using System;
using Alsanor.Strange.Mediators;
using Alsanor.Hex4;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BoostBubbleView: MediatableView, IBoostBubbleView
	{
		public UILabel infoBubbleLabel;
		public UIButton acceptButton;
		public UIButton cancelButton;
		public float infoLabelOffset;
		public ParticleSystem particlesToHideWhenBecomeActive;
		public UISprite itemIcon;

		/// <summary>
		/// Both events start with empty delegates, so raising them never needs a null check.
		/// </summary>
		public event Action cancelBoost = delegate { };
		public event Action acceptBoost = delegate { };

		public bool visible
		{
			get { return gameObject.activeSelf;}
			set { NGUITools.SetActive(gameObject, value); }
		}
	
		public string infoBubbleText
		{
			set { infoBubbleLabel.text = value; }
		}

		public string iconName
		{
			set { itemIcon.spriteName = value; }
		}

		public override void Init()
		{
			base.Init();
			NGUITools.SetActive(gameObject, false);
		}
		
		/// <summary>
		/// The work is queued on the main thread through Loom with a 0.2f delay. The particles
		/// reappear and cancelBoost fires only then, whereas AcceptBoost does both at once.
		/// </summary>
		public void CancelBoost()
		{
            Loom.QueueOnMainThread(new Action(()=>{
                if (this.particlesToHideWhenBecomeActive != null)
                {
                    this.particlesToHideWhenBecomeActive.gameObject.SetActive(true);
                }

                cancelBoost();

            }), 0.2f);
		}

		public void AcceptBoost()
		{
			if (particlesToHideWhenBecomeActive != null)
			{
				particlesToHideWhenBecomeActive.gameObject.SetActive(true);
			}

			acceptBoost();
		}

		/// <summary>
		/// When selections are required, the accept button is hidden and the label sits at y 0.
		/// Otherwise the button shows and the label moves to infoLabelOffset, so an offset of 20
		/// with requiresSelections false puts the label at y 20.
		/// </summary>
		public void SetLayout(BoostType type, bool requiresSelections,bool isCanceable)
		{
			NGUITools.SetActive(acceptButton.gameObject, !requiresSelections);
			var pos = infoBubbleLabel.transform.localPosition;
			pos.y = !requiresSelections ? infoLabelOffset : 0;
			infoBubbleLabel.transform.localPosition = pos;

			NGUITools.SetActive(cancelButton.gameObject, isCanceable);

            if(particlesToHideWhenBecomeActive!=null)
                {
                    particlesToHideWhenBecomeActive.gameObject.SetActive(false);
                }
		}
	}
}
