/*
 * Invite-code dialog: Refresh clears the input field. Both buttons first call LockUI(0.4f) and
 * ignore the tap when it returns false. Cancel then raises onCancel through DelayInvoke with a
 * 0.2-second argument. Submit raises onInviteCode at once with the raw input text, which may be
 * empty.
 */
using System;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public class InviteCodeView : WireableView, IInviteCodeView, IWireableView, IMediatableView
	{
		public UILabel codeLabel;

		public UIInput codeInput;

		private Action _onCancel;

		private Action<string> _onInviteCode;

		public InviteCodeView()
		{
		}

		public event Action onCancel
		{
			add
			{
				this._onCancel += value;
			}
			remove
			{
				this._onCancel -= value;
			}
		}

		public event Action<string> onInviteCode
		{
			add
			{
				this._onInviteCode += value;
			}
			remove
			{
				this._onInviteCode -= value;
			}
		}

		public override void Refresh()
		{
			base.Refresh();
			this.codeInput.value = string.Empty;
		}

		public void OnCancel()
		{
			if (!this.LockUI(0.4f))
			{
				return;
			}
			base.StartCoroutine(this.DelayInvoke(this._onCancel, 0.2f));
		}

		public void OnInviteCode()
		{
			if (!this.LockUI(0.4f))
			{
				return;
			}
			if (this._onInviteCode != null)
			{
				this._onInviteCode(this.codeInput.value);
			}
		}
	}
}
