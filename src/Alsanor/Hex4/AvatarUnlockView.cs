/*
 * Plays a GAF unlock animation for the avatar named by avatarName. The prefab path is built from
 * that name, and the instance is parented under avatarNode. Refresh loads it, a stop callback
 * keeps it looping, and destroying the view removes the GAF movies under it.
 */
using UnityEngine;
using System;
using GAF.Core;
using GAFInternal.Core;
namespace Alsanor.Hex4
{
    public class AvatarUnlockView : WireableView, IAvatarUnlockView
    {
        public Transform avatarNode;
        System.Action _OnCancel;
        GAFMovieClip avatarAnim;

        public event System.Action onCancel
        {
            add { _OnCancel += value; }
            remove { _OnCancel -= value; }
        }

        public float delayTime = 3;

        public string avatarName { get; set; }

        public override void Refresh()
        {
            LoadAvatarAnim();
        }

        void LoadAvatarAnim()
        {
            // If there is no name, no prefab or no instance, the method returns quietly and
            // nothing is shown.
            if (string.IsNullOrEmpty(avatarName))
            {
                return;
            }

            GameObject prefab = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/UI/NGUI/Avatar_Unlock/" + avatarName) as GameObject;
            if (null == prefab)
            {
                return;
            }

            GameObject avatarGo = GameObject.Instantiate(prefab);
            if (null == avatarGo)
            {
                return;
            }
            avatarGo.transform.SetParent(avatarNode);
            avatarAnim = avatarGo.GetComponent<GAFMovieClip>();

            // If the instance has no GAFMovieClip, the GAF movies under this view are removed and
            // no animation starts.
            if (null == avatarAnim)
            {
                ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
                return;
            }
            avatarAnim.on_stop_play += Replay;
            avatarGo.transform.localScale = Vector3.one;
            avatarGo.transform.localPosition = new Vector3(-680, 830);

            avatarAnim.gotoAndPlay(1);
        }

        /// <summary>
        /// Runs when the clip stops and resumes playback at frame 17 rather than frame 1, so later
        /// loops skip the opening frames.
        /// </summary>
        void Replay(IGAFMovieClip mc_param)
        {
            avatarAnim.gotoAndPlay((uint)17);
        }

        void UnloadAvatarAnim()
        {
            ResourcesReloadManager.RemoveAllGafMovies(this.gameObject);
        }

        void OnDestroy()
        {
            UnloadAvatarAnim();
        }

        public void SetLabel(bool isJp)
        {

        }

        public void OnCancel()
        {
            // A tap while LockUI refuses is dropped. Otherwise onCancel fires after a 0.2 second
            // delay.
            if (!LockUI(0.4f))
                return;
            StartCoroutine(DelayInvoke(_OnCancel, 0.2f));
        }
    }
}
