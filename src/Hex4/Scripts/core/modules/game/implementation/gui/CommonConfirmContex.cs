/*
 * Mutable bag of confirm settings: labels, an icon name, a number, a profile sprite, a state
 * value, a close-button flag, a texture name, and confirm and cancel callbacks.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class CommonConfirmContex : ICommonConfirm {
		
		public CommonConfirmContex (){}
		
		public string descLabel
		{
			get;
			set;
		}
		
		public string btnLabel {
			get;
			set;
		}
		
		public string cancleBtnLabel {
			get;
			set;
		}
		
		public string titleLabel {
			get;
			set;
		}
		
		public Action callback {
			get;
			set;
		}
		
		public Action cancleCallBack {
			get;
			set;
		}
		
		public string icon {
			get;
			set;
		}
		
		public int num {
			get;
			set;
		}
		
		public Sprite profile {
			get;
			set;
		}
		
		public int state {
			get;
			set;
		}
		
		public bool showCloseBtn {
			get;
			set;
		}

		public string imageTextureName {
			get;
			set;
		}
		
		/// <summary>
		/// Sets labels and names to empty strings, callbacks and profile to null, num to 0 and
		/// showCloseBtn to false. It leaves state untouched, so state carries over between uses.
		/// </summary>
		public void Reset ()
		{
			callback = null;
			cancleCallBack = null;
			descLabel = string.Empty;
			btnLabel = string.Empty;
			titleLabel = string.Empty;
            icon = string.Empty;
			num = 0;
			cancleBtnLabel = string.Empty;
			profile = null;
            showCloseBtn = false;
            imageTextureName = string.Empty;
		}
	}
}
