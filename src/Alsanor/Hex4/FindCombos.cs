/*
 * Thin command that passes its injected combo list, indices and early-exit flag to
 * IFindCombosHelper, which appends any combos it finds to that list.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4 {
    public class FindCombos : Command {
        [Inject] public IList<Combo> combos {
            get;
            set;
        }

        [Inject] public IList<int> indices {
            get;
            set;
        }

        [Inject]
        public bool quitEarly {
            get;
            set;
        }

        [Inject] public IFindCombosHelper findCombos {
            get;
            set;
        }

        public override void Execute() {
            findCombos.Execute(combos, indices, quitEarly);
        }
    }
}
