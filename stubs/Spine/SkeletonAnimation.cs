// Stand-in for spine-unity's SkeletonAnimation (Spine is not served by any registry here).
using System;
using UnityEngine;

namespace Spine.Unity
{
	// Plays a skeleton's animations, advancing its state by Time.deltaTime * timeScale each frame while
	// active. The state is made on Awake, which starts the animation _animationName (with loop) when a
	// prefab file sets it, as the inspector's animation name does.
	public class SkeletonAnimation : MonoBehaviour
	{
		[SerializeField]
		string _animationName = "";

		public bool loop;

		public float timeScale = 1f;

		[NonSerialized]
		public AnimationState state;

		[NonSerialized]
		public Skeleton skeleton;

		void Awake()
		{
			skeleton = new Skeleton();
			state = new AnimationState();
			if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
		}

		void Update()
		{
			state.Update(Time.deltaTime * timeScale);
		}
	}
}
