/*
 * Runs the check-in popup. RefreshView shows the logon activity's time window and the award table,
 * then sends a check-in request that carries the window as yyyyMMdd strings. CheckInReturnParse
 * counts the returned days into user.checkInCount and updates hasCheckInDay. A non-200 status or a
 * parse failure fills the shared confirm context with retry and cancel actions. Closing may fire
 * the entry-unlock signal, then opens at most one of the continuous-login bonus or
 * returning-player popups.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using Pitaya;
using Pitaya.Services;
using Pitaya.Utils;

using Alsanor.Foundation.Json;
using Alsanor.Tracking;

namespace Alsanor.Hex4
{
    public class PopupCheckInMediator : ManagedMediator<IPopupCheckInView>
    {
        [Inject] public Pitaya.Services.IPitayaService  pitayaService { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public ILoginActivityConfigList configList { get; set; }
        [Inject] public UnlockEntrySignal unlockEntrySignal { get; set; }
        [Inject] public IRewardDic rewardDic { get; set; }
        [Inject] public UpdateMailSignal updateMail { get; set; }
        [Inject] public ICommonConfirm commonConfirmContext { get; set; }
        [Inject] public IActivityConfig activityConfig { get; set; }

        protected override void WireUp()
        {
            view.onClose += OnCloseButtonClicked;
            base.WireUp();
        }

        protected override void TearDown()
        {
            view.onClose -= OnCloseButtonClicked;
            base.TearDown();
        }

        public override void OnRemove()
        {
            base.OnRemove();
        }

        public override void RefreshView()
        {
            var LoginDayActivity = activityConfig.GetActivity(Activity.ActivityType.LogonActivity);
            if (LoginDayActivity != null)
            {
                view.SetTimeLimit(LoginDayActivity.start_time, LoginDayActivity.over_time);
            }
            view.SetAwardConfig(configList.LoginActivityConfigs, rewardDic , user.checkInCount);

            // With no active logon activity the list stays empty, and checkIn is sent without a
            // time window.
            var time_limit_args = new List<string>();
            if (LoginDayActivity != null) 
            {
                time_limit_args.Add(LoginDayActivity.start_time.ToString("yyyyMMdd"));
                time_limit_args.Add(LoginDayActivity.over_time.ToString("yyyyMMdd"));
            }
            pitayaService.checkIn(new RestfulCallback(CheckInReturnParse), false, time_limit_args);
            base.RefreshView();

            // Close is enabled only after a 0.8 second delay on the main thread, whatever the
            // state of the check-in request.
            Loom.QueueOnMainThread(delegate()
            {
                view.SetCloseEnable();
            }, 0.8f);
        }

        private void CheckInReturnParse(string json)
        {
            try
            {
                var JSON = Alsanor.Foundation.Json.JSON.Deserialize(json);
                int status = JSON.GetInt("status");
                if (status == 200)
                {
                    var datas = JSON.GetCollection("content");

                    // Shifting back three hours moves the day boundary to 03:00 local time. At
                    // 02:30 on the 5th, checkInCurrentDay is still the string for the 4th.
                    var date = DateTime.Now.AddHours(-3);
                    string checkInCurrentDay = date.ToString("yyyyMMdd");
                    // Starts true and turns false only when today's string is found among the
                    // returned days.
                    bool checkInDay = true;

                    int checkInCount = 0;

                    foreach (var pair in datas)
                    {
                        string day = pair.AsString();

                        // Entries containing this fixed substring are skipped: they are not
                        // counted and cannot match today.
                        if (day.IndexOf("201607") != -1)
                        {
                            continue;
                        }

                        if (day == checkInCurrentDay)
                        {
                            checkInDay = false;
                        }
                        checkInCount++;
                    }
                    user.checkInCount = checkInCount;

                    // This reads the flag as it stood before this reply, so the mail update and
                    // the 0.5 second SetCurrentClear run only if a check-in was pending. The flag
                    // is overwritten just below.
                    if (user.hasCheckInDay)
                    {
                        updateMail.Dispatch();
                        Loom.QueueOnMainThread(() =>
                        {
                            view.SetCurrentClear(user.checkInCount);     
                        }, 0.5f);
                    }

                    // True here means today's date was absent from the server list.
                    user.hasCheckInDay = checkInDay;
                }
                else
                {
                    ShowCheckInError();
                }
            }
            catch (Exception e)
            {
                ShowCheckInError();
                Log.Warning("Failed to CheckInData: " + json, e.Message);
            }
        }

        private void ShowCheckInError()
        {
            commonConfirmContext.Reset();

            commonConfirmContext.state = 0;
            commonConfirmContext.descLabel =  localizationService.GetText("checkin_error");
            commonConfirmContext.btnLabel = localizationService.GetText("checkin_retry");
            commonConfirmContext.cancleBtnLabel = localizationService.GetText("code_cancle");
            // Retry rebuilds the time window from the activity config at that moment and reissues
            // the same request, so a second failure lands back in this method.
            commonConfirmContext.callback = delegate
            {
                var time_limit_args = new List<string>();
                var LoginDayActivity = activityConfig.GetActivity(Activity.ActivityType.LogonActivity);
                if (LoginDayActivity != null)
                {
                    time_limit_args.Add(LoginDayActivity.start_time.ToString("yyyyMMdd"));
                    time_limit_args.Add(LoginDayActivity.over_time.ToString("yyyyMMdd"));
                }
                pitayaService.checkIn(new RestfulCallback(CheckInReturnParse), false, time_limit_args);
            };

            // Cancel takes the normal close path, including its follow-up popups.
            commonConfirmContext.cancleCallBack = delegate
            {
                this.OnCloseButtonClicked();
            };
        }


        private void OnCloseButtonClicked()
        {
            audioService.Play(AudioId.NeutralButton, true);
            managedViewEvent.Dispatch(_screenId + "!Close");

            // popupCheckInContinue is consumed once, and the unlock signal fires 0.2 seconds after
            // the close event.
            if (user.popupCheckInContinue)
            {
                Loom.QueueOnMainThread(() =>
                {
                    unlockEntrySignal.Dispatch();
                }, 0.2f);
                user.popupCheckInContinue = false;
            }

            // Only one follow-up popup opens: the continuous-login bonus takes precedence over the
            // returning-player popup.
            if (user.isFirstContinousLogin)
            {
                managedViewEvent.Dispatch("!ShowContinousLoginBonus");
            }
            else if (user.shouldShowCallBack)
            {
                managedViewEvent.Dispatch("!ShowPopupCallBackOldPlayer");
            }
        }
    }
}
