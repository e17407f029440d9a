/*
 * The contract between the mail box view and its mediator: events report button presses (open,
 * receive a heart by mail id, send a heart with mail id and user id, take an award, accept a
 * friend request, show a notice, receive all, show, hide, map on or off), and methods fill, trim
 * and refresh the mail list and counter; notice list, activity config, user and localization come
 * in through setters.
 */
using System;

namespace Alsanor.Hex4
{
	public interface IMailView : IWireableView
	{
		event Action onCancel;
		event Action onMail;
		event Action<string> onReceiveHeartMail;
		event Action<string, string> onSendHeartMail;
		event Action<MailData> onReceiveAwardMail;
		event Action onAll;
		event Action onHide;
		event Action onShow;
		event Action<bool> onEnableMap;
		event Action<MailData> onReceiveFriendAddMail;
		event Action<INotice> onShowNoticeDetail;
		INoticeList noticeList { set; }
		IActivityConfig activityConfig { set; }
		IUser user { set; }
		ILocalizationService localizationService { set; }
		void OnEsc();
		void SetOneTapBtn(bool show);
		void AddItem(MailData data, IImageCachingService imageCache, IUser user);
		void Clear();
		void RemoveMail(string mid);
		void RepositionList();
		void RefrushMailNum(int num);
	}
}
