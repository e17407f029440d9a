/*
 * Carries a level, a list of objective progress and a ReturnValue that holds a string result.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class LevelToObjectivesSignal : Signal<ILevel, IList<ObjectiveProgress>, ReturnValue<string>> {}
}
