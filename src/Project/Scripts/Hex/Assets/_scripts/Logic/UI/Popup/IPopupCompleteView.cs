/*
 * Completion popup that raises close, set by state strings and a picture name.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPopupCompleteView : IWireableView
	{
		event Action onClose;
		void SetUiState(List<string> state);
		void SetLang(string pic);
	}
}
