/*
 * Shows a result card with an icon, a name and a description, and reports presses of the cancel
 * and avatar buttons. Each button must pass LockUI(0.4f); after 0.2 seconds it clears the avatar
 * container and raises its event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Alsanor.Hex4 {
    public class MiniResultView : WireableView, IMiniResultView {

        public GameObject avatarContainer;

        public UILabel mini_name;
        public UILabel mini_desc;
        public UISprite mini_icon;

        #region Delegate
        public event Action onCancel {
            // Synchronized add and remove forward to the private delegate that the button raises.
            [MethodImpl(MethodImplOptions.Synchronized)] add { this.cancelHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)] remove { this.cancelHandler -= value; }
        }

        event Action cancelHandler;

        public event Action onAvatar {
            [MethodImpl(MethodImplOptions.Synchronized)] add { this.avatarHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)] remove { this.avatarHandler -= value; }
        }

        event Action avatarHandler;
        #endregion



        public void AddAnimation(int avatarID, List<int> items, IAvatarAnimation ani) {
        }

        /// <summary>
        /// Joins path and prefabname directly, e.g. "Prefabs/" and "X" give "Prefabs/X", and
        /// returns a new instance.
        /// </summary>
        GameObject GetPrefab(string path, string prefabname) {
            string resPath = path + prefabname;
            GameObject prefab = shaco.ResourcesEx.LoadResourcesOrLocal(resPath) as GameObject;
            GameObject obj = Instantiate(prefab) as GameObject;

            return obj;
        }

        public void OnCancel() {
            if (!LockUI(0.4f)) {
                return;
            }

            StartCoroutine(DelayInvoke(() => {
                // The container is emptied before onCancel runs, so handlers see no avatar.
                NGUITools.DestroyChildren(this.avatarContainer.transform);
                cancelHandler();
            }, 0.2f));
        }

        public void OnAvatar() {
            if (!LockUI(0.4f)) {
                return;
            }

            StartCoroutine(DelayInvoke(() => {
                NGUITools.DestroyChildren(this.avatarContainer.transform);
                // The delegate is read when the delay ends, not when the button is pressed.
                avatarHandler();
            }, 0.2f));
        }

        public void SetMiniData(string icon, string title, string desc) {
            this.mini_icon.spriteName = icon;
            this.mini_name.text = title;
            this.mini_desc.text = desc;
        }

        /// <summary>
        /// Passes this GameObject to ResourcesReloadManager.RemoveAllGafMovies when it is
        /// destroyed.
        /// </summary>
        void OnDestroy() {
            ResourcesReloadManager.RemoveAllGafMovies(gameObject);
        }
    }
}
