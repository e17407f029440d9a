/*
 * Declares my-page signal types. Most carry no payload or a single int. LuckyBonusResultSignal
 * passes a Custem_Level_Item.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class LuckyBonusResultSignal : Signal<Custem_Level_Item>
    {
    }

    public class ResumeMypageDragSignal : Signal
    {

    }
    /// <summary>
    /// Passes an int, a list of ints and an avatar animation together.
    /// </summary>
    public class ShowMypageRecipeAniSignal : Signal<int, List<int>,IAvatarAnimation>
    {
    }

    public class UpdateInviteFriendDataSignal : Signal
    {

    }

    public class UpdateEventShopCurrency : Signal
    {

    }

    public class GetNewAvatarSignal : Signal<int>
    {

    }

    public class UpdateAvatarProfileSignal : Signal<int>
    {

    }

    //刷新扭蛋活动提示
    public class RefreshGachaTipSignal : Signal
    {

    }

}
