/*
 * Runs a friend-selection screen. RefreshView builds the title and button texts from localization
 * keys derived from the mfs type and refreshes the view. It then queues the friend list fill 0.6
 * seconds later, which happens only if the screen is still visible then. Sending walks the
 * selected ids, adds local mails for official accounts and joins the remaining ids into a
 * comma-separated receiver string. It then sends one ask_heart mail to them, closes the screen and
 * saves the user.
 */
using System.Collections.Generic;
#region using directives

using System;
using UnityEngine;
using Pitaya.Services;

#endregion using directives

namespace Alsanor.Hex4
{
    public class MFSMediator : ManagedMediator<IMFSView>
    {
        const string TYPE_ASK = "ask";
        const string TYPE_SEND = "send";
        const string TYPE_INVITE = "invite";
        private bool isFriendDataUpdated = false;

        [Inject]
        public IMFS mfs
        { get; set; }

        [Inject]
        public IUser user
        { get; set; }

        [Inject]
        public IImageCachingService imageCachingService
        { get; set; }

        [Inject]
        public ICommonConfirm commonConfirmContext
        { get; set; }

        [Inject]
        public ISettings settings
        { get; set; }

        [Inject]
        public SaveUserSignal saveUser
        { get; set; }

        [Inject]
        public IPitayaService pitaya
        { get; set; }


        protected override void WireUp()
        {
            view.onSend += OnSend;
            view.onClose += OnClose;
        }

        protected override void TearDown()
        {
            view.onSend -= OnSend;
            view.onClose -= OnClose;
        }

        public override void RefreshView()
        {
            view.titleText = localizationService.GetText("ui_mfs_title_" + mfs.type);
            view.askText = localizationService.GetText("ui_mfs_button_" + GetButtonType(mfs.type));
            view.selectAllText = localizationService.GetText("button_selectall");
            view.Refresh();
            OnFriendDataUpdated();
        }

        private void OnFriendDataUpdated()
        {
            isFriendDataUpdated = true;
            Loom.QueueOnMainThread(() =>
            {
                UpdateItemList();
            }, 0.6f);
        }

        /// <summary>
        /// Picks the button key by substring. Send takes priority over invite, and any other type
        /// falls back to ask, so a type containing both send and invite gives send.
        /// </summary>
        string GetButtonType(string type)
        {
            var relType = string.Empty;
            if (type.Contains(TYPE_SEND))
            {
                relType = TYPE_SEND;
            }
            else if (type.Contains(TYPE_INVITE))
            {
                relType = TYPE_INVITE;
            }
            else
            {
                relType = TYPE_ASK;
            }
            return relType;
        }

        private void UpdateItemList()
        {
            // The delayed fill checks the view state because the screen can be closed during the
            // 0.6 second wait.
            if (_viewState == UIFlow.ViewState.Visible)
            {
                var data = user.allFriends;
                // Passes the friend request cooldown and the configured heart interval along with
                // the friends for the view to use.
                view.SetFriends(data, user.friend_request_cd, settings.friend_request_heart_interval);
            }
        }

        private void OnSend(List<string> selectedFriends)
        {
            string receiver = string.Empty;
            int count = 0;

            // The two named official accounts only get their configured mail and are left out of
            // the receivers. An id found in officialAccouts gets the mail at the same index and is
            // still added as a receiver. Selecting x and y, neither official, gives the receiver
            // string x,y.
            foreach (var multiFriend in selectedFriends)
            {
                if (multiFriend == user.officalAcount1)
                {
                    user.AddLocalMail(settings.officalAccout1_localMail);
                }
                else if (multiFriend == user.officalAcount2)
                {
                    user.AddLocalMail(settings.officalAccout2_localMail);
                }
                else
                {
                    if (user.officialAccouts.Contains(multiFriend))
                    {
                        int index = user.officialAccouts.IndexOf(multiFriend);
                        user.AddLocalMail(settings.officialAccouts_localMails[index]);
                    }
                    if (count == 0)
                    {
                        receiver = multiFriend;
                    }
                    else
                    {
                        receiver += ("," + multiFriend);
                    }
                    count++;
                }
            }
            // Called even when no regular friend was selected, in which case the receiver string
            // is empty.
            pitaya.sendMail("ask_heart", receiver);

            // The close event is dispatched before the save, and the log records the joined
            // receiver string.
            OnClose();
            UnityLogHandler.Log("OnSend = " + receiver);
            saveUser.Dispatch(true);
        }

        private void OnClose()
        {
            audioService.Play(AudioId.NeutralButton);
            managedViewEvent.Dispatch(_screenId + "!Close");
        }

    }
}
