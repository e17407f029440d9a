/*
 * Component holding a string id, hitpoints, a delay and a screen position.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ConverterType : Hex4Component
	{
        public string id;
        public int hitpoints;
        public float delay;
        public Vector2 changeScreenPos;
	}
}
