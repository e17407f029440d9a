// Stand-in for shaco's BaseEventArg (the shaco framework is not served by any registry here).
namespace shaco.Base
{
	// The base of the events of shaco's event manager (see EventManagerExtensionsClass).
	public class BaseEventArg
	{
	}
}
