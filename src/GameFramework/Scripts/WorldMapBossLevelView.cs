/*
 * On click, a boss level node enables the inherited clickAnimation, plays the named clip after the
 * frame ends, then disables it 0.8 seconds later.
 */
using UnityEngine;
using System.Collections;

namespace Alsanor.Hex4 
{
    /// <summary>
    /// world map boss level view.
    /// </summary>
    public class WorldMapBossLevelView : WorldMapLevelView_New 
    {
        public int levelNum;

        public void PlayClickAnimation()
        {
            if(this.gameObject.activeInHierarchy)
            {
                // Restarts the sequence, so the timer from an earlier click cannot disable a newer
                // animation early.
                StopAllCoroutines();
                StartCoroutine(DelayDisableClickAnimation());
            }
        }

        IEnumerator DelayDisableClickAnimation()
        {
            clickAnimation.enabled = true;
            yield return new WaitForEndOfFrame();
            clickAnimation.Play("node_selectedAnimation");
            yield return new WaitForSeconds(0.8f);
            clickAnimation.enabled = false;
        }
    }
}
