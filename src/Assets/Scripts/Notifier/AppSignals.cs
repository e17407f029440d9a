/*
 * Declares app-level StrangeIoC signal types. CommonSignal carries a string and an object. The
 * other types declared here carry no payload.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
    /// <summary>
    /// 服务器数据刷新等不改变
    /// </summary>
    public class RefreshAddCurrencyListSignal : Signal
    {
        public RefreshAddCurrencyListSignal () {}
    }

    /// <summary>
    /// 改变玩家主界面的数据显示,游戏主体UI界面
    /// </summary>
    public class UpdateAppUISignal : Signal {
        public UpdateAppUISignal () {}
    }

    public class CommonSignal : Signal<string, object>
    {

    }
    public class GoToBackgroundSignal : Signal
    {

    }
}
