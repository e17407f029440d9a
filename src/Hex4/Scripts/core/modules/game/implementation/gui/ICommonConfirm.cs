/*
 * Content of a common confirm dialog: title, description, confirm and cancel labels with their
 * callbacks, icon, number, profile sprite, state, close-button flag and texture name; Reset.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ICommonConfirm
	{
		string descLabel { get; set; }
		string btnLabel { get; set; }
		string cancleBtnLabel { get; set; }
		string titleLabel { get; set; }
		Action callback { get; set; }
		Action cancleCallBack { get; set; }
		string icon { get; set; }
		int num { get; set; }
		Sprite profile { get; set; }
		int state { get; set; }
		bool showCloseBtn { get; set; }
		string imageTextureName { get; set; }
		void Reset();
	}
}
