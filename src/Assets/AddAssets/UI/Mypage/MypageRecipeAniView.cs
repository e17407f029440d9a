/*
 * Shows an avatar container with a cancel button. OnCancel must pass LockUI(0.4f); after 0.2
 * seconds it clears the container and then raises onCancel. OnDestroy passes this GameObject to
 * ResourcesReloadManager.RemoveAllGafMovies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

 
namespace Alsanor.Hex4 {
	public class MypageRecipeAniView : WireableView, IMypageRecipeAniView {
		public GameObject avatarContainer;

		#region Delegate

		public event Action onCancel {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.cancelHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.cancelHandler -= value; }
		}
		private event Action cancelHandler;
		#endregion




		public void AddAnimation(int avatarID, List<int> items, IAvatarAnimation ani) {
		}

		GameObject GetPrefab(string path, string prefabname) {
			// The two strings are joined with nothing between them, so path must end with its own
			// separator.
			string resPath = path + prefabname;
			GameObject prefab = shaco.ResourcesEx.LoadResourcesOrLocal(resPath) as GameObject;
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;

			return obj;
		}

		public void OnCancel() {
			if(!LockUI(0.4f)){
				return;
			}

			StartCoroutine(DelayInvoke(()=>{
				NGUITools.DestroyChildren(this.avatarContainer.transform);
				cancelHandler();
			}, 0.2f));
		}

		void OnDestroy() {
			ResourcesReloadManager.RemoveAllGafMovies(gameObject);
		}
	}
}
