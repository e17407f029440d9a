/*
 * Holds an AvatarItem hidden from the Inspector, plus Inspector-set values for its tip position,
 * arrow position and arrow scale.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
    public class ItemData : MonoBehaviour
    {
        [HideInInspector]
        public AvatarItem itemData;

        public Vector3 tipPositon;
        public Vector3 tipArrowPosition;
        public Vector3 tipArrowScale;
    }

}
