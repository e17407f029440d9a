/*
 * Turns child rotatable parts toward a single swap direction. On Idle, Initial and ResetRotation
 * it resets this transform and those parts, and it never reports extra time.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class RotateInShootDirection : ComponentEventReceiverBase
	{

		/// <summary>
		/// Degrees between adjacent neighbor directions.
		/// </summary>
		readonly float _angle = 360 / BoardNeighbors.COUNT;
		public float angleOffset = 4.0f;
		/// <summary>
		/// Sign of the angleOffset tweak for each direction, indexed by direction, so direction
		/// values must lie in 0..5.
		/// </summary>
		readonly float[] _angleOffsets = new float[]{0.0f, 1.0f, -1.0f, 0.0f, 1.0f, -1.0f};

		public override float OnEvent(ItemEvents.Event itemEvent)
		{
			switch(itemEvent.id) {
			case ItemEventId.Idle:
			case ItemEventId.Initial:
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;
				RotateableComponent[] _rotateables1 = GetComponentsInChildren<RotateableComponent>();
				foreach (RotateableComponent rotateable in _rotateables1) {
					rotateable.Init();
				}
				break;
			case ItemEventId.Swapping:
				if (itemEvent.options.ContainsKey("directions")) {
					int[] directions = (int[])itemEvent.options["directions"];
					if (directions.Length == 1) {
						int direction = directions[0];
						// North and south need no turn, and only single-direction swaps rotate;
						// with 6 neighbors and direction 1, the angle is 1 × -60 - 4 × 1 = -64.
						if (direction != BoardNeighbors.NORTH && direction != BoardNeighbors.SOUTH) {
							float angleOffset = this.angleOffset * _angleOffsets[direction];
							float angleProp = direction * -_angle - angleOffset;
							RotateableComponent[] _rotateables = GetComponentsInChildren<RotateableComponent>();
							foreach (RotateableComponent rotateable in _rotateables) {
								rotateable.Rotate(angleProp);
							}
						}
					}
                }
				break;
			case ItemEventId.ResetRotation:
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
				transform.localScale = Vector3.one;
				RotateableComponent[] _rotatables2 = GetComponentsInChildren<RotateableComponent>();
				foreach (RotateableComponent rotateable in _rotatables2) {
					rotateable.Init();
				}
				break;
			}
			return 0.0f;
		}
	}
}
