/*
 * ServerCommunicationErrorSignal passes an Action and a string; ServerCommunicationSignal passes a
 * bool.
 */
using System;
using strange.extensions.signal.impl;
using Alsanor.Hex4;


namespace Alsanor.Hex4
{

	public class ServerCommunicationErrorSignal : Signal<Action, string> { }
	public class ServerCommunicationSignal : Signal<bool>{}

}
