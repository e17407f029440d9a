/*
 * Energy shop popup view. Button handlers pass through LockUI and raise their events after a short
 * delay, and Init shows two package prices. SetVedioAdActive drives the video-ad button: before
 * the open date the button is disabled and dimmed and a countdown is shown. UpdateVedioCD
 * refreshes that countdown from an estimated current date and requeues itself until the open date
 * is reached.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
		public class GetEnergyView : WireableView, IGetEnergyView
		{
				public event Action onCancel;
				public event Action onAskFor;
				public event Action<int> onBuyEnergy;
				public event Action onVedioAdFinish;
				public event Action onShowVedioAd;

				public UILabel labelTitle;
				public UILabel labelTitleBg;
				public UILabel nextEnergyTimeLabel;
				public UILabel priceLabel;
				public UILabel priceBigLabel;
				public Collider vedioAdCollider;
				public UILabel vedioAdCD;
				public UILabel vedioAdOK;

				public string titleText { get; set; }

				public string nextEnergyTimeText {
						set {
								if (nextEnergyTimeLabel != null)
								{
										nextEnergyTimeLabel.text = value;
								}
						}
				}

				public void OnCancel ()
				{
						// When LockUI(0.4f) returns false the tap is ignored; otherwise onCancel
						// is raised through DelayInvoke with 0.2.
						if (!LockUI (0.4f))
								return;
						StartCoroutine (DelayInvoke (onCancel, 0.2f));
				}

				public void OnAskFor ()
				{
						if (!LockUI (0.4f))
								return;
						StartCoroutine (DelayInvoke (onAskFor, 0.2f));
				}

				/// <summary>
				/// Reads list[1] and list[2], so the list needs at least three packages; these
				/// match the indices 1 and 2 that OnBuyEnergy and OnBuyEnergyBig pass.
				/// </summary>
				public void Init (IList<EnergyPackage> list)
				{
						this.priceLabel.text = list [1].price.ToString ();
						this.priceBigLabel.text = list [2].price.ToString ();
				}

				public void OnBuyEnergy ()
				{
						if (!LockUI (0.4f))
								return;
						StartCoroutine (DelayInvoke (() => {
								onBuyEnergy.Invoke (1);
						}, 0.2f));
				}

				public void OnBuyEnergyBig ()
				{
						if (!LockUI (0.4f))
								return;
						StartCoroutine (DelayInvoke (() => {
								onBuyEnergy.Invoke (2);
						}, 0.2f));
				}

				/// <summary>
				/// Saved by SetVedioAdActive so UpdateVedioCD can estimate the date later without a
				/// new one being passed in.
				/// </summary>
				DateTime _lastRefreshDate;
				DateTime _nextOpenDate;
				float _lastRefreshGameTime;

				/// <summary>
				/// Subscribes here and unsubscribes in OnDisable, so ad-finish events reach
				/// onVedioAdFinish only while the view is enabled.
				/// </summary>
				void OnEnable ()
				{
						if(AdService.Instance!=null)
						AdService.Instance.onFinishVedio += HandleVedioAdFinish;
				}

				void OnDisable ()
				{
						if(AdService.Instance!=null)
						AdService.Instance.onFinishVedio -= HandleVedioAdFinish;
				}

				private void HandleVedioAdFinish ()
				{
						if (onVedioAdFinish != null)
						onVedioAdFinish ();
				}

				public void SetVedioAdActive (bool active,DateTime nowDate, DateTime openDate)
			{
				
				_lastRefreshGameTime = Time.realtimeSinceStartup;
				_lastRefreshDate = nowDate;
				_nextOpenDate = openDate;
				
				vedioAdCollider.gameObject.SetActive (active);
				
				if(nowDate >= openDate)
				{
					vedioAdCD.gameObject.SetActive(false);
					vedioAdOK.gameObject.SetActive(true);
					vedioAdCollider.enabled = true;
					UISprite noAdSprite = vedioAdCollider.GetComponent<UISprite>();
					noAdSprite.color = new Color(1,1,1,1);
				}
				else
				{
					vedioAdCD.gameObject.SetActive(true);
					vedioAdOK.gameObject.SetActive(false);
					 // One minute is added so the display rounds up: 1h 5m 30s left becomes 1h 6m
					 // 30s, shown as "1:06" with the minutes zero-padded to two digits.
					 TimeSpan offsetSpan = openDate - nowDate;
					TimeSpan delayTimeSpan =  new TimeSpan(0,1,0);
					offsetSpan = offsetSpan.Add(delayTimeSpan);
					string tempStr = offsetSpan.Minutes>=10?offsetSpan.Minutes.ToString():"0"+offsetSpan.Minutes;
					vedioAdCD.text = offsetSpan.Hours+":"+tempStr;
					Loom.QueueOnMainThread(UpdateVedioCD,60f);
					vedioAdCollider.enabled = false;
					UISprite noAdSprite = vedioAdCollider.GetComponent<UISprite>();
					noAdSprite.color = new Color(1,1,1,0.4f);
				}
			}
			
			private void UpdateVedioCD()
			{
				try
				{
					// Does nothing once the view is inactive, which also ends the requeue chain.
					if(gameObject!= null && gameObject.activeInHierarchy)
					{
						// Estimated date is the saved date plus the real seconds since the last
						// SetVedioAdActive. For example, saved at 10:00:00 at real time 100 s, and
						// now 160 s, gives 10:01:00.
						DateTime timeSpan = _lastRefreshDate.AddSeconds(Time.realtimeSinceStartup-_lastRefreshGameTime);
						if(timeSpan >= _nextOpenDate)
						{
							vedioAdCD.gameObject.SetActive(false);
							vedioAdOK.gameObject.SetActive(true);
							vedioAdCollider.enabled = true;
							UISprite noAdSprite = vedioAdCollider.GetComponent<UISprite>();
							noAdSprite.color = new Color(1,1,1,1);
						}
						else
						{
							vedioAdCD.gameObject.SetActive(true);
							vedioAdOK.gameObject.SetActive(false);
							TimeSpan offsetSpan = _nextOpenDate-timeSpan;
							TimeSpan delayTimeSpan =  new TimeSpan(0,1,0);
							offsetSpan = offsetSpan.Add(delayTimeSpan);
							string tempStr = offsetSpan.Minutes>=10?offsetSpan.Minutes.ToString():"0"+offsetSpan.Minutes;
							vedioAdCD.text = offsetSpan.Hours+":"+tempStr;
							Loom.QueueOnMainThread(UpdateVedioCD,60f);
							vedioAdCollider.enabled = false;
							UISprite noAdSprite = vedioAdCollider.GetComponent<UISprite>();
							noAdSprite.color = new Color(1,1,1,0.4f);
						}
					}
				
				}
				catch(Exception)
				{
				}
				
			}
			
			public void ConfirmShowVedioAd()
			{}
			
			public void SetAdBtnState()
			{}


				public void OnPlayAd ()
				{
						if (onShowVedioAd != null) {
								onShowVedioAd ();
						}
				}
		}
}
