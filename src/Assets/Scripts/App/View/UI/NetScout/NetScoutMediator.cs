/*
 * Tracks server communication for a network wait/error view and serialises save requests around
 * it. ServerCommunicationSignal keeps a count of pending communications. While that count is above
 * zero the view shows a wait indicator and world-map dragging is disabled. When the count drops to
 * zero the indicator is held until at least MIN_SHOW_TIME has passed, and then it is hidden. Error
 * signals pick a kick-out, maintenance or network-error screen and queue retry actions, which the
 * view's retry button replays. Saves requested while communication is pending are deferred until
 * ServerCommunicationOver, which replays them through OnSave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class NetScoutMediator : Mediator<INetScoutView>
    {
        /// <summary>
        /// Minimum number of seconds the wait indicator stays up, measured from the moment the
        /// pending count first rose from zero.
        /// </summary>
        private const float MIN_SHOW_TIME = 1.2f;

        [Inject] public ILocalizationService localizationService { get; set; }
        [Inject] public IUser user { get; set; }
        [Inject] public ServerCommunicationErrorSignal serverCommunicationErrorSignal { get; set; }
        [Inject] public ServerCommunicationSignal serverCommunicationSignal { get; set; }
        [Inject] public ForceWorldMapDragSignal worldMapDragSignal { get; set; }
        [Inject] public IUserDataService userDataService { get; set; }
        [Inject] public SaveUserSignal saveUser { get; set; }
        [Inject] public FBLoginOKSignal fbLoginOKSignal { get; set; }
        [Inject] public global::Pitaya.Services.IPitayaService pitaya { get; set; }
        [Inject] public IFacebookService facebookService { get; set; }
        
        /// <summary>
        /// Retry actions collected from failed communications. OnRetry replaces the whole list
        /// before running them.
        /// </summary>
        List<Action> retryList = new List<Action>();

        Action saveRetry;

        /// <summary>
        /// Pending communication count: a false ServerCommunication raises it, a true one lowers
        /// it, and each replayed retry lowers it. It is clamped at zero on the way down.
        /// </summary>
        int commCount = 0;
        /// <summary>
        /// Time.time when the count went from 0 to 1. It is reset to 0 by ServerCommunicationOver,
        /// and any value below 0.1 is treated as unset.
        /// </summary>
        float lastShowTime = 0f;

        /// <summary>
        /// Set when a save arrives while communication is pending, so that ServerCommunicationOver
        /// performs it later.
        /// </summary>
        bool needSave = false;

        /// <summary>
        /// False while a queued SyncSaveData has not yet run. Further OnSave calls in that window
        /// merge into the queued one.
        /// </summary>
        bool saveOver = true;
        /// <summary>
        /// AND of the isLocal flags of all merged save requests. A single non-local request makes
        /// the whole batch sync to the network.
        /// </summary>
        bool localOnly = true;

        bool needRestart = false;
        
        public override void OnRegister()
        {
            saveUser.AddListener(OnSave);
            serverCommunicationErrorSignal.AddListener(ServerCommunicationError);
            serverCommunicationSignal.AddListener(ServerCommunication);
            fbLoginOKSignal.AddListener(OnFBLoginOKSignal);
            view.onRetry += OnRetry;
            view.onRestart += OnRestart;
        }

        public override void OnRemove()
        {
            saveUser.RemoveListener(OnSave);
            serverCommunicationErrorSignal.RemoveListener(ServerCommunicationError);
            serverCommunicationSignal.RemoveListener(ServerCommunication);
            fbLoginOKSignal.RemoveListener(OnFBLoginOKSignal);
            view.onRetry -= OnRetry;
            view.onRestart -= OnRestart;
        }

        /// <summary>
        /// Example: OnSave(true) followed by OnSave(false) within the 0.2s delay leaves localOnly
        /// false, so one SyncSaveData writes to disk and also synchronises with the network.
        /// </summary>
        void OnSave(bool isLocal = false)
        {
            // The AND makes the flag stay false once any caller in the batch asks for a network
            // sync.
            localOnly &= isLocal;

            if (commCount <= 0)
            {
                if (!saveOver)
                {
                    return;
                }
                saveOver = false;
                Loom.QueueOnMainThread(delegate
                {
                    SyncSaveData();
                }, 0.2f);
            }
            else
            {
                needSave = true;
            }
        }

        /// <summary>
        /// Always writes the local export to disk; the network export is sent only when the batch
        /// was not local-only. It then resets every batch flag so the next OnSave schedules a fresh
        /// sync.
        /// </summary>
        void SyncSaveData()
        {
            userDataService.WriteToDisk(user.ExportLocal());

            if (!localOnly)
            {
                userDataService.SynchronizeWithNetwork(
                    user.ExportToNetwork(),
                    SaveCallback
                );
            }
            // The flags are reset as soon as the network call has been started, not in
            // SaveCallback, so new saves can queue while that request is still outstanding.
            localOnly = true;
            saveOver = true;
            needSave = false;
        }

        void SaveCallback(bool success)
        {
            if(needRestart)
            {
                OnRestart();
            }
        }

        /// <summary>
        /// The list is swapped before iterating, so an action that fails again and is re-added by
        /// ServerCommunicationError lands in the new list instead of the one being enumerated.
        /// </summary>
        void OnRetry()
        {
            var tmpCopyList = retryList;
            retryList = new List<Action>();
            foreach (var item in tmpCopyList)
            {
                if (item != null)
                {
                    // 取消重连后的-1效果
                    commCount = commCount >= 1 ? commCount - 1 : 0;
                    item();
                }
            }
            if(null != saveRetry)
            {
                saveRetry();
                saveRetry = null;
            }
        }

        void OnFBLoginOKSignal()
        {
        }

        /// <summary>
        /// Clears the restart flag and then quits the application from a main-thread queue.
        /// </summary>
        void OnRestart()
        {
            needRestart = false;
            Loom.QueueOnMainThread(delegate
            {
                UnityEngine.Application.Quit();
            });
        }
        
        /// <summary>
        /// Only status "1001" shows the kick-out screen and only "10001" shows the maintenance
        /// screen. In both of those cases the retry action is dropped; every other status stores
        /// the action and shows the network error.
        /// </summary>
        void ServerCommunicationError(Action retryAction, string status)
        {
            if (status == "1001")
            {
                view.ShowKickOut();
            }
            else if(status == "10001")
            {
                view.ShowMaintain();
            }
            else
            {
                if (null != retryAction)
                {
                    retryList.Add(retryAction);
                }
                view.ShowNetError(GetErrorMessage(status));
            }

        }

        string GetErrorMessage(string status)
        {
            var result = string.Empty;
            return result;
        }

        /// <summary>
        /// Example: a false call at t=10 sets the count to 1 and lastShowTime to 10. A true call at
        /// t=10.5 brings the count to 0, and since 0.5 is not above 1.2, ServerCommunicationOver is
        /// queued after 1.2-10.5+10 = 0.7s.
        /// </summary>
        void ServerCommunication(bool success)
        {
            if (success)
            {
                // 取消通信前的+1效果
                commCount = commCount >= 1 ? commCount - 1 : 0;
            }
            else
            {
                commCount++;
                // The start time is recorded only on the first pending call, so overlapping
                // communications keep the earliest start time.
                if (commCount == 1 && lastShowTime < 0.1f)
                {
                    lastShowTime = Time.time;
                }
                pitaya.isOnCommunication = true;
            }

            if(commCount > 0)
            {
                worldMapDragSignal.Dispatch(false, "NetScout");
                view.ShowWait();
            }
            else if (Time.time - lastShowTime > MIN_SHOW_TIME)
            {
                ServerCommunicationOver();
            }
            else
            {
                // The delayed call re-checks commCount, so a new communication that starts during
                // the delay keeps the wait view shown.
                Loom.QueueOnMainThread(ServerCommunicationOver, MIN_SHOW_TIME - Time.time + lastShowTime);
            }
        }

        /// <summary>
        /// Runs only when nothing is pending. It re-enables map dragging, hides the view and
        /// replays a deferred save.
        /// </summary>
        void ServerCommunicationOver()
        {
            if (commCount > 0)
                return;
            pitaya.isOnCommunication = false;
            lastShowTime = 0f;
            worldMapDragSignal.Dispatch(true, "NetScout");
            view.HideAll();
            if(needSave)
            {
                // The deferred save is replayed as non-local, so the batch it starts always
                // includes a network sync.
                OnSave(false);
            }
        }

        /// <summary>
        /// The level star and score lists must be non-empty, because their last entries are read by
        /// index Count-1. Stars from normal and event levels are summed together, and an empty user
        /// name is replaced with the localised default name.
        /// </summary>
        void SyncUserStars(Action callback)
        {
            int totalTime = user.levelStars.Count;

            int newLevelStars = user.levelStars[user.levelStars.Count - 1];
            int newLevelScore = user.levelScores[user.levelScores.Count - 1];

            int totalStars = 0;
            foreach (var s in user.levelStars)
            {
                totalStars += s;
            }
            foreach (var s in user.eventLevelStars)
            {
                totalStars += s;
            }

            if(string.IsNullOrEmpty(user.userName))
            {
                user.userName = localizationService.GetText("common_new_defaultname");
            }
        }
    }
}
