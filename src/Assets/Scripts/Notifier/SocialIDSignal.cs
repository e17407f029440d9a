/*
 * Declares signals passing a string, nothing, or an int to listeners.
 */
using strange.extensions.signal.impl;

namespace Alsanor.Hex4
{
	public class PlayStorySignal : Signal<string>
	{
	}

    public class SocialIDFirstLogin : Signal
    {

    }

    public class UpdateFightAvatarSignal : Signal<int>
    {
    }
}
