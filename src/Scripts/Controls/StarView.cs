/*
 * Drives a star's animator through its Play and Reset triggers.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class StarView : MonoBehaviour
    {
        public Animator animator;

        private readonly int playId = Animator.StringToHash("Play");
        private readonly int resetId = Animator.StringToHash("Reset");

        public void Reset()
        {
            if (gameObject.activeInHierarchy)
            {
                // Both triggers are cleared first so a pending one from an earlier call cannot
                // fire after this one; this is skipped while inactive.
                animator.ResetTrigger(resetId);
                animator.ResetTrigger(playId);
                animator.SetTrigger(resetId);
            }
        }

        public void Activate()
        {
            animator.ResetTrigger(resetId);
            animator.ResetTrigger(playId);
            animator.SetTrigger(playId);
        }
    }
}
