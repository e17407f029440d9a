/*
 * Shows or hides a hint arrow and, while it is shown, moves it onto one of four anchor transforms
 * chosen by an ArrowPostion value.
 */
using Alsanor.Strange.Mediators;
using UnityEngine;


namespace Alsanor.Hex4
{
    public class ArrowView : MediatableView, IArrowView
    {
        public Transform arrowContainer;
        public Animator animator;
        public Transform positionCompanion;
        public Transform positionBoost1;
        public Transform positionBoost2;
        public Transform positionBoost3;

        /// <summary>
        /// When visible, fires the animator's "hint" trigger and repositions the arrow. When
        /// hidden, the container is only deactivated and keeps its last position.
        /// </summary>
        public void Set(bool visible, ArrowPostion position)
        {
            NGUITools.SetActive(arrowContainer.gameObject, visible);
            if (visible)
            {
                animator.SetTrigger("hint");
                UpdatePosition(position);
            }
        }

        void UpdatePosition(ArrowPostion position)
        {
            // Any value other than Boost1, Boost2 or Boost3 falls back to the companion anchor.
            Transform aux = positionCompanion;
            switch (position)
            {
            case ArrowPostion.Boost1:
                    aux = positionBoost1;
                    break;
            case ArrowPostion.Boost2:
                    aux = positionBoost2;
                    break;
            case ArrowPostion.Boost3:
                    aux = positionBoost3;
                    break;
            }
            // Copies only the anchor's world x and y and forces world z to 0, so the arrow's depth
            // never follows the anchor.
            arrowContainer.position = new Vector3()
                {
                    x = aux.position.x, y = aux.position.y, z = 0
                };
        }
    }
}
