/*
 * Announces a newly unlocked puzzle by showing its album's cover and book background, with either
 * a single cancel button or a confirm and cancel pair. Button clicks raise onConfirm or onCancel
 * after a short delay.
 */
using System;
using UnityEngine;
using shaco.Base;

namespace Alsanor.Hex4
{
	public class GetNewPuzzleView : WireableView, IGetNewPuzzleView
	{
        public UISprite bookCover;
        public UISprite bookBg;
        public GameObject confirmCancelBt;
        public GameObject cancelBt;

        public event Action onCancel;
        public event Action onConfirm;

        public void SetButtonType(bool oneBt)
        {
            // Passing true shows only the single cancel button, and false shows only the pair.
            cancelBt.SetActive(oneBt);
            confirmCancelBt.SetActive(!oneBt);
        }

        public void SetNewPic(int picId)
        {
            // Integer division groups ids by hundreds: picId 1203 gives album 12, which selects
            // "cover_12" and "book_12".
            int albumId = picId / 100;
            bookCover.spriteName = "cover_" + albumId;
            bookBg.spriteName = "book_" + albumId;
        }

        public override void Refresh()
        {
        }

        public void OnConfirm()
        {
            // When LockUI returns false the click is dropped.
            if (!LockUI(0.4f))
            {
                return;
            }
            StartCoroutine(DelayInvoke(onConfirm, 0.2f));
        }

        public void OnCancel()
        {
            if (!LockUI(0.4f))
            {
                return;
            }
            StartCoroutine(DelayInvoke(onCancel, 0.2f));
        }
    }
}
