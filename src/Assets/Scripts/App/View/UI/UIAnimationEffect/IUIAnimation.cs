using System;
using System.Collections.Generic;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    // The screen of the app's flying animations: stars, hearts, banners, the level's objectives and buff
    // items, the companion's head and skill animations.
    public interface IUIAnimation : IMediatableView
    {
        event Action OnClose;
        // a buff's item (by buff id) has flown to the board
        event Action<int> onFlyItemDone;
        void Reset();
        void SetAvatarHead(string avatarHead);
        void PlayCompanionSkillHead();
        void PlayRoundObjectiveAndItems(IList<ObjectiveProgress> objectives, List<string> iconNames, List<int> buffIDs, ILevel level, IBuffDic buffDic);
        void PlayStageStarFlyAni(int star);
        void PlayAppHeartFlyAni();
        void FlyBarnner();
        void PlaySkillAnimation(string animationName);
    }
}
