/*
 * Connects a view to its mediators. For each interface that the view's runtime type implements,
 * the mapping gives a list of mediator types. For each listed type, a mediator is taken from the
 * cache under that interface, or created if none is cached. It is then injected, given the view,
 * cached, registered, and the view is initialised.
 */
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Strange.Mediators
{
    

    public class MediateView : Command
    {
        [Inject]
        public IMediatableView view { get; set; }

        [Inject]
        public IMediatorMapping mapping { get; set; }

        [Inject]
        public IMediatorCache cache { get; set; }

        public override void Execute()
        {
            Type viewType = view.GetViewType();
            Type[] interfaces = viewType.GetInterfaces();
            for (int i = 0, ni = interfaces.Length; i < ni; i++)
            {
                Type viewInterface = interfaces[i];
                IList<Type> mediatorTypes = mapping.Retrieve(viewInterface);
                // More than one mediator type for a single interface is only logged, and every
                // listed type is still processed below.
                if(mediatorTypes.Count > 1){
                    Debug.LogError("VierInterface is "+viewInterface.ToString());
                }
                int nj=mediatorTypes.Count;
                for (int j = 0; j < nj; j++)
                {
                    Type mediatorType = mediatorTypes[j];

                    // The lookup is by interface, not by mediatorType, so a cached mediator is
                    // reused whatever type the mapping lists.
                    var mediator = cache.GetMediator(viewInterface);
                    if (mediator == null)
                        mediator = Activator.CreateInstance(mediatorType) as IMediator;

                    injectionBinder.injector.Inject(mediator);
                    mediator.SetView(view);
                    cache.Add(viewInterface, mediator);
                    mediator.OnRegister();
                    // Init runs once per mediator, after that mediator's OnRegister.
                    view.Init();
                }
            }
        }
    }
}
