/*
 * Lets the user choose an avatar head. RefreshView gives the view the audio service and the
 * current head id. It builds the list of selectable heads: owned gift heads walked from the end of
 * the user's list, followed by the numbered normal heads. Confirming a different id stores it,
 * saves the user and dispatches a ChangeHead signal before closing. Confirming the current id only
 * closes.
 */
using System.Collections.Generic;
#region using directives

using System;
using UnityEngine;
using Pitaya.Services;

#endregion using directives

namespace Alsanor.Hex4
{
    public class SelectHeadMediator : ManagedMediator<ISelectHeadView>
    {
        const string TYPE_ASK = "ask";
        const string TYPE_SEND = "send";
        const string TYPE_INVITE = "invite";

        [Inject]
        public IPitayaService pitaya
        { get; set; }

        [Inject]
        public IUser user
        { get; set; }

        [Inject]
        public SaveUserSignal saveUser
        { get; set; }

        [Inject]
        public CommonSignal commonSignal
        { get; set; }



        protected override void WireUp()
        {
            view.onConfirm += onConfirm;
            view.onClose += OnClose;
        }

        protected override void TearDown()
        {
            view.onConfirm -= onConfirm;
            view.onClose -= OnClose;
        }

        public override void RefreshView()
        {
            view.audioService = audioService;
            view.askText = string.Empty;
            view.selectAllText = localizationService.GetText("button_selectall");
            view.userHeadID = user.head;
            OnFriendDataUpdated();
            view.Refresh();
        }

        private void OnFriendDataUpdated()
        {
            UpdateItemList();
        }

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
             List<HeadData> datas = new List<HeadData>();
            var allGiftHeads = user.GetGiftHeadList();
            // Gift ids above 100 plus GiftHeadNum are dropped. With GiftHeadNum 20 and an owned
            // list of 105, 130, 110, the loop yields 110 then 105, skipping 130.
            var maxGiftId = 100 + Settings.GiftHeadNum;
            var id = 0;
            for (int i = allGiftHeads.Count - 1; i >= 0; i--)
            {
                id = allGiftHeads[i];
                if (id > maxGiftId)continue;
                HeadData data = new HeadData();
                data.h_id = id;
                datas.Add(data);
            }
            for (int i = 0; i < Settings.NormalHeadNum; i++)
            {
                HeadData data = new HeadData();
                // Normal heads are numbered 1 to NormalHeadNum and always come after the gift
                // heads.
                data.h_id = i + 1;
                datas.Add(data);
            }
           

            view.InitHeads(datas, null);
        }

        private void onConfirm(int id)
        {
             // The save and signal run only when the choice actually changes; the screen closes
             // either way.
             if (id != user.head)
             {
                 user.head = id;
                 saveUser.Dispatch(true);
                 commonSignal.Dispatch("ChangeHead",true);
                 
             }   
            OnClose();
        }

        private void OnClose()
        {
            managedViewEvent.Dispatch(_screenId + "!Close");
        }
    }
}
