/*
 * Component storing the name of a spawn set as a string.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class SpawnSet : Hex4Component
    {
        public string spawnSetName;
    }
}
