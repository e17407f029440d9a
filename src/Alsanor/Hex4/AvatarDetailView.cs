/*
 * Shows one avatar's detail screen: a scaled preview in a container, name, description and theme
 * labels, a row of item slots, one mini-character slot, and previous and next buttons. A
 * controller subscribes through the events and pushes data in through the Refresh methods. Taps
 * come back through OnSelectIem, OnCancel, OnPre and OnNext. RefreshMiniAvatar has to run before a
 * tap on the mini slot can do anything, because it sets the miniChar and isMiniGot state that
 * OnSelectIem reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace Alsanor.Hex4
{
    public class AvatarDetailView : WireableView, IAvatarDetailView
    {
        public GameObject avatarShowContainer;
        public AvatarItemUnit[] avatarItems;
        public AvatarItemUnit miniItem;

        public UILabel themeLabel;
        public UILabel avatarNameLabel;
        public UILabel avatarDescLabel;

        public GameObject preBtn;
        public GameObject nextBtn;

        /// <summary>
        /// Backing delegates for the public events. The handler methods at the bottom invoke them
        /// directly.
        /// </summary>
        System.Action _OnCancel;
        System.Action<IMiniChar> _OnGetMiniChar;
        System.Action<int> _OnRefreshShowAvatar;
        System.Action _OnPre;
        System.Action _OnNext;

        /// <summary>
        /// Mini slot state. RefreshMiniAvatar writes it and OnSelectIem reads it.
        /// </summary>
        bool isMiniGot = false;
        bool isMiniAvaliable = false;
        int currentShowAvatarID;
        /// <summary>
        /// Holds the mini character only while it is available and null otherwise, and a null here
        /// means a tap requests nothing.
        /// </summary>
        IMiniChar miniChar;

        public event System.Action onCancel
        {
            add { _OnCancel += value; }
            remove { _OnCancel -= value; }
        }

        public event System.Action<IMiniChar> onGetMiniChar
        {
            add { _OnGetMiniChar += value; }
            remove { _OnGetMiniChar -= value; }
        }

        public event System.Action<int> onRefreshShowAvatar
        {
            add { _OnRefreshShowAvatar += value; }
            remove { _OnRefreshShowAvatar -= value; }
        }

        public event System.Action onPre
        {
            add { _OnPre += value; }
            remove { _OnPre -= value; }
        }

        public event System.Action onNext
        {
            add { _OnNext += value; }
            remove { _OnNext -= value; }
        }

        public void RefreshShowAvatar(ICharacterInfo avatar, List<IAvatarItem> items, IAvatarAnimation animation)
        {
            // Old preview objects are destroyed first, so repeated calls replace the preview
            // instead of stacking copies. The new preview is added at 1.2 scale on x and y.
            NGUITools.DestroyChildren(avatarShowContainer.transform);

            AddAvatarTo(avatar.id, items, animation, avatarShowContainer.transform, new Vector3(1.2f, 1.2f, 1));

            currentShowAvatarID = avatar.id;
        }

        /// <summary>
        /// Collects the id of each item in list order, so items with ids 4 and 9 give [4, 9].
        /// </summary>
        List<int> GetItemIDs(List<IAvatarItem> items)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                result.Add(item.id);
            }
            return result;
        }

        GameObject GetAvatarByID(int id)
        {
            // The prefab path is built from the id, so id 12 loads "Prefabs/Avatar/12". The caller
            // gets a fresh instance with no parent set.
            GameObject avatarPrefab = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/" + id.ToString()) as GameObject;
            GameObject avatarObj = GameObject.Instantiate(avatarPrefab);
            return avatarObj;
        }

        void AddAvatarTo(int avatarID, List<IAvatarItem> items, IAvatarAnimation animation, Transform parent, Vector3 scale)
        {
        }



public void RefreshShowAvatarDetail(ICharacterInfo avatarInfo, List<KeyValuePair<IAvatarItem, bool>> items)
        {
            avatarDescLabel.text = avatarInfo.desc;
            avatarNameLabel.text = avatarInfo.avatar_name;
            themeLabel.text = avatarInfo.themeName;

            // An empty list hides every slot. Otherwise every slot is shown, and the loop below
            // fills slots by index, so items[i] goes into avatarItems[i].
            if (items.Count == 0)
            {
                for (int i = 0; i < avatarItems.Length; i++)
                {
                    var go = avatarItems[i].gameObject;
                    go.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < avatarItems.Length; i++)
                {
                    var go = avatarItems[i].gameObject;
                    go.SetActive(true);
                }
            }


            for (int i = 0; i < items.Count; i++)
            {
                KeyValuePair<IAvatarItem, bool> item = items[i];
                var currentItem = item.Key;
                var avatarUnit = avatarItems[i];
                // The pair's bool becomes the second argument of Set, and the third argument is
                // false in both branches.
                if (item.Value)
                {
                    avatarUnit.Set(currentItem.icon_name, true, false);
                }
                else
                {
                    avatarUnit.Set(currentItem.icon_name, false, false);
                }
            }
        }


        public void RefreshMiniAvatar(IMiniChar miniCharParam, ISkill skill, bool isMiniCharAvaliable, bool isMiniGotParam)
        {
            // A null mini character hides the slot and leaves the stored mini state as it was.
            if(miniCharParam == null)
            {
                miniItem.gameObject.SetActive(false);
                return;
            }
            miniItem.gameObject.SetActive(true);

            isMiniAvaliable = isMiniCharAvaliable;
            // When the mini character is unavailable, miniChar is cleared so a tap asks for
            // nothing. isMiniGot keeps its old value, but it is read only while miniChar is set.
            if(isMiniCharAvaliable)
            {
                miniChar = miniCharParam;
                isMiniGot = isMiniGotParam;
                if (isMiniGot)
                {
                    miniItem.Set(miniCharParam.icon, true, false);
                }
                else
                {
                    miniItem.Set(miniCharParam.icon, false, false);
                }
            }
            else
            {
                miniItem.Set(miniCharParam.icon, false, false);
                miniChar = null;
            }
        }


        /// <summary>
        /// Each button is shown exactly when its flag is true.
        /// </summary>
        public void RefreshBtns(bool pre, bool next)
        {
            if (pre)
            {
                preBtn.SetActive(true);
            }
            else
            {
                preBtn.SetActive(false);
            }

            if (next)
            {
                nextBtn.SetActive(true);
            }
            else
            {
                nextBtn.SetActive(false);
            }
        }

        public void OnSelectIem(GameObject select)
        {
            // A tapped object with no ItemData, or with null itemData, is taken as the mini slot.
            // onGetMiniChar is raised only when a mini character is stored and has not been got
            // yet.
            ItemData data = select.GetComponent<ItemData>();
            if (data != null && data.itemData != null)
            {
                var pos = data.tipPositon;
                var item = data.itemData;
            }
            else
            {
                if (miniChar != null)
                {
                    if (!isMiniGot)
                    {
                        _OnGetMiniChar(miniChar);
                    }
                }
            }
        }

        public void OnCancel()
        {
            _OnCancel();
        }

        public void OnPre()
        {
            _OnPre();
        }
        public void OnNext()
        {
            _OnNext();
        }
    }
}
