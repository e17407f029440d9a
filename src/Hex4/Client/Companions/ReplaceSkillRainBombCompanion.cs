using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.reflection.api;
using strange.extensions.pool.api;
using strange.extensions.signal.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.implicitBind.api;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.sequencer.api;
using Alsanor.Unity;
using Alsanor.Unity.Native;
using Alsanor.Signals;
using Alsanor.Foundation.Json;

using Alsanor.Coroutines;
using Alsanor.SceneManagement;
using Alsanor.AssetManagement;
using Alsanor.Threading;
using Alsanor.Email;
using Alsanor.UnityFormsSupport;
using Alsanor.Utils;
using Alsanor.Foundation.Tasks;
using Alsanor.Foundation.LifecycleManagement;

using Alsanor.Squirrel;
using Alsanor.Squirrel.Mediation;
using Ninject.Modules;
using Alsanor.Squirrel.GameServer;
using Alsanor.Foundation.Support.GameData;
using Alsanor.Foundation.CoreMetrics;
using Alsanor.Wacc;
using Alsanor.Issues;
using Alsanor.Squirrel.User.BirthDateCollection;
using Alsanor.Platforms.iOS.GameCenter;
using Alsanor.Foundation.Support.Configuration;
using Alsanor.Squirrel.Support.Configuration;
using Alsanor.QualityAssuranceSuite;

using Entitas;
using UnityEngine;
using DG.Tweening;
using Alsanor.Hex;

namespace Alsanor.Hex4
{   
    public class ReplaceSkillRainBombCompanion : SkillPlaceSpecialCompanion
    {
        protected override void AddSpecial(int index)
        {
            Entity item = board.GetItemAt(LayerId.Items, index);
            InitSpecial(item, index);
        }

        protected override void InitSpecial(Entity item, int index)
        {
            skillType = CompanionTypeId.S_ReplaceRainBomb;

            Entity replacedItem = RemoveItem(index);
            initItem.Dispatch(replacedItem, "r", GetMoveStartIndex(), new InitItemOptionsVO { initFromLevelData = false });

            item.AddComponent(CId.Companion_Skill_Add);

            AddMoveAnimation(replacedItem,index, GetMoveDelay(0));
        }
    }
}
