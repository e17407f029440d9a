/*
 * Parameterless signals for updating item objectives and saving level settings.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4 {
	public class UpdateItemObjectiveSettingsSignal : Signal { }
	public class SaveLevelSettingsSignal : Signal { }
}
