/*
 * The settings screen's contract: its mediator sets Facebook and GPGC login state, names, profile
 * sprite, invite codes, head id, user id, and currency and coin split into free and bought, and
 * wires the sound and music toggles, each with texts and a handler taking the new on state. The
 * view raises close, logins, head choice, illegal name, achievements, logout, language (with a
 * string), FAQ and feedback, and can show or hide logout and confirm a language change.
 */
using System;
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ISettingsView : IWireableView
	{
		event Action onClose;
		event Action onLoginFacebook;
		event Action onSelectHead;
		event Action onLoginGPGC;
		event Action onIllegalName;
		event Action onAchivements;
		event Action onLogout;
		event Action<string> onSetLanguage;
		event Action onFAQ;
		event Action onFeedback;
		bool isFacebookLogin { get; set; }
		bool isRename { get; set; }
		string facebookID { get; set; }
		string name { get; set; }
		string fbName { get; set; }
		Sprite profile { get; set; }
		string invite_code { get; set; }
		string invite_code_copy { get; set; }
		IAudioService audioService { get; set; }
		string gpgc_btn_txt { set; }
		int userHead { get; set; }
		bool isGPGCLogin { set; }
		void OnEsc();
		void RefreshFaceBtn(bool value);
		void RefreshFacebookInfo();
		void RefreshInviteCode();
		void SetCurrency(int currencyFree, int currencyBuy, int coinFree, int coinBuy);
		void InitSoundOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler);
		void InitMusicOption(bool isOn, string optionText, string leftText, string rightText, Action<bool> handler);
		void SetUserID(string userID);
		void ShowLogout();
		void HideLogout();
		void ConfirmChangeLang();
	}
}
