/*
 * Launches a projectile effect. Init reads the type and target, then either flies a rocket along a
 * spline whose last node becomes the target, or places a hand directly at the target. Removal
 * comes one second after the type's duration, and a rocket gets OnTargetReached when its flight
 * time elapses.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GalveTor;

namespace Alsanor.Hex4
{
	public class ProjectileEffectView : EffectView
	{
		private const float EFFECT_DURATION = 1.0f;

		public ProjectileView projectile;
		public TrajectoryTargetSection[] sections = new TrajectoryTargetSection[0];

		void Start()
		{
			gameObject.transform.position = Vector3.zero;
		}

		public override void Init (IDictionary<string, object> options)
		{
			float time = GetDuration(options);
			// With a base duration of 0.5 and a type animation of 1, flight takes 1.5 and removal
			// comes at 2.5.
			secondsUntilRemove = time + EFFECT_DURATION;
			ProjectileType projectileType = (ProjectileType)(int) options["type"];
			Vector3 targetPosition = (Vector3)options["targetPosition"] + offset;

			switch (projectileType)
			{
				case ProjectileType.Rocket:
				{
					var spline = GetLinerSpline();
					if (spline != null)
					{
						spline.nodes[spline.nodes.Length - 1] = targetPosition;
						projectile.SetType((ProjectileType)(int) options["type"]);
						projectile.SetDepth((int) options["targetDepth"]);
						// Passes 1 over the flight time, so 0.67 for a flight of 1.5.
						projectile.SetAnimationSpline(spline, 1 / time);
						Invoke("OnTargetReached", time);
					}
					else
					{
						Debug.Log("No Spline Returned !");
					}
					break;
				}
				case ProjectileType.Hand:
				{
					projectile.SetType((ProjectileType)(int) options["type"]);
					projectile.SetPosition(targetPosition);
					break;
				}
			}
		}

		public override float GetDuration(IDictionary<string, object> options)
		{
			return duration + projectile.GetAnimationDurationByType((ProjectileType)(int) options["type"]);
		}

		/// <summary>
		/// Picks a section by quadrant: 0 when x and y are negative, 1 for other negative x, 2 for
		/// non-negative x with positive y, and 3 for the rest.
		/// </summary>
		public PolyBezier GetRandomSplineFromSection(Vector3 targetPosition)
		{
			if (targetPosition.x < 0.0f) {
				if (targetPosition.y < 0.0f) {
					return sections[0].GetRandom();
				}
				return sections[1].GetRandom();
			}
			if (targetPosition.y > 0.0f) {
				return sections[2].GetRandom();
			}
			return sections[3].GetRandom();
		}

		/// <summary>
		/// Uses the fifth section, so sections must hold at least five entries.
		/// </summary>
		public PolyBezier GetLinerSpline()
		{
			return sections[4].GetRandom();
		}

		void OnTargetReached() {
			projectile.OnTargetReached();
		}
	}
}
