/*
 * Shows the continuous-login bonus popup and grants that day's reward once. RefreshView passes the
 * current streak day and the config tables to the view. While the user's first-login flag is set,
 * HandleReward clears the flag, adds the configured local mail for that day and saves the user.
 * Closing plays a sound, closes the screen and may open the returning-player popup.
 */
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Tracking;
using Alsanor.Hex4;
using Pitaya;
using Pitaya.Services;
using Pitaya.Utils;

public class ContinousLoginBonusMediator : ManagedMediator<IContinousLoginBonusView>
{
    [Inject] public IUser user { get; set; }
    [Inject] public IContinousLoginBonusConfig continousConfig { get; set; }
    [Inject] public ILocalMailDic localMailConfig { get; set; }
    [Inject] public IRewardDic rewardConfig { get; set; }
    [Inject] public SaveUserSignal saveUser { get; set; } 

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
        view.RefreshItems(user.curContinousLoginDay, user.isFirstContinousLogin, continousConfig, localMailConfig, rewardConfig);
        if(user.isFirstContinousLogin)
        {
            HandleReward();
        }
    }

    private void HandleReward()
    {
        // The flag is cleared first, so a later RefreshView in the same session redraws the items
        // without adding the mail again.
        user.isFirstContinousLogin = false;

        ContinousLoginBonusConfig.ContinousLoginBonusRewardInfo info;
        // A day with no config entry adds no mail, but the cleared flag is still saved.
        if (continousConfig.continousLoginBonusRewardInfos.TryGetValue(user.curContinousLoginDay, out info))
        {
            user.AddLocalMail(info.mid, -1);
        }

        saveUser.Dispatch(true);
    }

    private void OnCloseButtonClicked()
    {
        audioService.Play(AudioId.NeutralButton, true);
        managedViewEvent.Dispatch(_screenId + "!Close");
        if (user.shouldShowCallBack)
        {
            managedViewEvent.Dispatch("!ShowPopupCallBackOldPlayer");
        }
    }
}
