using System;
using System.Collections.Generic;
using Entitas;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    // Flies the buff items onto the board at a level's start.
    public interface IUIAnimation_UGUI : IMediatableView
    {
        // a buff's item reached the board item it acts on (the buff id)
        event Action<Entity, int> onInitItem;
        void InitItems(List<int> buffIDs, List<string> itemIcons, IBuffDic buffDic, IBoard board);
    }
}
