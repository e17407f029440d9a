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

using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{   
    class PostSwapLineCompanion : PostSwapCompanion
    {
        public override void Execute()
        {
            base.Execute();

            var allDissolvablWheels = board.FindItemsWithComponent(LayerId.Items, CId.DelayMovesShooting);
            foreach (var wheel in allDissolvablWheels)
            {
                if (wheel != null)
                {
                    var delayMoves = wheel.GetComponent<DelayMovesShooting>(CId.DelayMovesShooting);
                    if(delayMoves.deltaMoves > 0)
                    {
                        delayMoves.deltaMoves--;
                    }

                    if(delayMoves.deltaMoves == 0)
                    {
                        wheel.RemoveComponent(CId.DelayMovesShooting);

                        wheel.AddComponent(CId.Triggered);
                        wheel.AddComponent(CId.Swappable);
                        wheel.AddComponent(CId.AlwaysSwappable);
                        wheel.AddComponent(CId.Eatable);
                        wheel.AddComponent(CId.Activatable);
                        wheel.AddComponent(CId.AutoMerging);
                        wheel.AddComponent(CId.BulletShooting);
                        wheel.AddComponent(CId.Dissolvable);
    
                        wheel.AddComponent(CId.ActivateOnceOnHit);
                        wheel.AddComponent(CId.ToActivateOnceOnHit);
                        wheel.AddComponent(CId.DissolveAfterActivation);
                    }
                }
            }
        }
    }
}
