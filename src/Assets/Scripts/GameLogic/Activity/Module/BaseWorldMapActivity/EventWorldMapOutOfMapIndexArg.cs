/*
 * Empty event argument; raising it is the whole signal, with no data attached.
 */
using shaco.Base;

// 点击某个关卡 超出地图范围引发的事件，跳转到触发活动地图
public class EventWorldMapOutOfMapIndexArg : BaseEventArg
{
    public EventWorldMapOutOfMapIndexArg() {
    }
}
