/*
 * Drives the energy panel's video-ad button. SetVedioAdActive takes the current date and the date
 * the ad becomes available and records them together with the real-time clock. It then shows
 * either a ready label on an opaque, clickable button or a countdown label on a dimmed,
 * unclickable one. While counting down, UpdateVedioCD keeps re-queuing itself through
 * Loom.QueueOnMainThread and derives the current date from the stored values, so SetVedioAdActive
 * must run first. OnPlayAd turns a press into the onShowVedioAd event.
 */
using UnityEngine;
using Alsanor.Strange.Mediators;
using System;

namespace Alsanor.Hex4
{
	public partial class AddEnergyView : WireableView, IAddEnergyView, IMediatableView
	{
        
        public UnityEngine.Collider vedioAdCollider; 
        public UILabel vedioAdCD;
        public UILabel vedioAdOK;
        /// <summary>
        /// _lastRefreshDate and _lastRefreshGameTime anchor the caller's date to
        /// Time.realtimeSinceStartup. Later ticks can then estimate the current date without asking
        /// the caller again.
        /// </summary>
        private DateTime _lastRefreshDate;
        private DateTime _nextOpenDate;
        private float _lastRefreshGameTime;
        public void SetVedioAdActive(bool active, DateTime nowDate,DateTime openDate){
            _lastRefreshGameTime = Time.realtimeSinceStartup;
            _lastRefreshDate = nowDate;
            _nextOpenDate = openDate;    
            // Button visibility follows active, while the ready/countdown state below follows the
            // dates alone. An inactive button still gets its labels, collider and colour updated.
            vedioAdCollider.gameObject.SetActive(active);
            if(nowDate>=openDate){
                vedioAdCD.gameObject.SetActive(false);
                vedioAdOK.gameObject.SetActive(true);
                // With the collider enabled NGUI can deliver clicks. The countdown branch disables
                // it, and the 0.4 alpha there only signals that visually.
                vedioAdCollider.enabled = true;
                UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
                sprite.color = new Color (1, 1, 1, 1);
            }else{
                vedioAdCD.gameObject.SetActive(true);
                vedioAdOK.gameObject.SetActive(false);

                TimeSpan sp = openDate - nowDate;
                TimeSpan sp2 = new TimeSpan (0, 1, 0);
                // One minute is added before formatting so partial minutes round up. With 1h 5m
                // 30s left the span becomes 1h 6m 30s and shows "1:06"; with 20s left it shows
                // "0:01" rather than "0:00".
                sp = sp.Add (sp2);
                // Minutes below 10 get a leading zero; the hours component is not padded.
                string m = sp.Minutes >= 10 ? sp.Minutes.ToString () : "0" + sp.Minutes;
                vedioAdCD.text = sp.Hours+":"+m;

                // Queues UpdateVedioCD with 60f so the label keeps being recomputed until the open
                // date is reached.
                Loom.QueueOnMainThread(UpdateVedioCD,60f);
                vedioAdCollider.enabled = false;
                UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
                sprite.color = new Color (1, 1, 1, 0.4f);
            }
        }

        private void UpdateVedioCD(){
            try {
                // The chain ends when the view is inactive, because nothing is re-queued here; a
                // countdown resumes only through a new SetVedioAdActive call.
                if (this.gameObject != null && this.gameObject.activeInHierarchy) {
                    // Current date = stored date + real seconds since SetVedioAdActive. For
                    // example, 90 s after a refresh stored at 12:00:00 gives 12:01:30.
                    DateTime nowDate = _lastRefreshDate.AddSeconds (Time.realtimeSinceStartup - _lastRefreshGameTime);
                    if (nowDate >= _nextOpenDate) {
                        vedioAdCD.gameObject.SetActive (false);
                        vedioAdOK.gameObject.SetActive (true);
                        vedioAdCollider.enabled = true;
                        UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
                        sprite.color = new Color (1, 1, 1, 1);
                    } else {
                        vedioAdCD.gameObject.SetActive (true);
                        vedioAdOK.gameObject.SetActive (false);
                        TimeSpan sp = _nextOpenDate - nowDate;
                        TimeSpan sp2 = new TimeSpan (0, 1, 0);
                        sp = sp.Add (sp2);
                        string m = sp.Minutes >= 10 ? sp.Minutes.ToString () : "0" + sp.Minutes;
                        vedioAdCD.text = sp.Hours + ":" + m;
                        // The tick re-queues itself only while the open date is still ahead.
                        Loom.QueueOnMainThread (UpdateVedioCD, 60f);
                        vedioAdCollider.enabled = false;
                        UISprite sprite = vedioAdCollider.GetComponent<UISprite> ();
                        sprite.color = new Color (1, 1, 1, 0.4f);
                    }
                }
            } catch (Exception e) {
            }
        }
        public void ConfirmShowVedioAd(){
        }

        public void SetAdBtnState(){
        }
        /// <summary>
        /// Raises onShowVedioAd only when it has subscribers; the view plays nothing itself.
        /// </summary>
        public void OnPlayAd(){
            if(onShowVedioAd != null){
                onShowVedioAd.Invoke();
            }
        }
    }

}
