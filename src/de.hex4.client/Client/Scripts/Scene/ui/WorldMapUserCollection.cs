using UnityEngine;

namespace Alsanor.Hex4
{
    // Holds the user pictures shown on the world map.
    public class WorldMapUserCollection : MonoBehaviour
    {
        public void RemoveAll()
        {
            NGUITools.DestroyChildren(transform);
        }
    }
}
