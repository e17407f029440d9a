using System;

namespace Alsanor.Hex4
{
    public interface ICornerTreasureView : IWireableView
    {
        event Action onClose;
        // the page the treasure's link opens
        string jumpURL { set; }
        void SetInfo(string desc, string title, string pic);
    }
}
