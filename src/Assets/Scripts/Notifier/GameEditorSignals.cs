/*
 * Declares two payload-free StrangeIoC signals; listeners receive no arguments.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
	public class RenameSignal : Signal
	{
	}

	public class FBLoginOKSignal : Signal
	{
	}
}
