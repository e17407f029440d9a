/*
 * Declares a signal whose payload maps strings to dictionaries of string lists.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class SerializeBoardSignal : Signal<IDictionary<string, IDictionary<string, IList<string>>>>
	{
	}
}
