/*
 * Declares payload-free StrangeIoC signals for game lifecycle steps; listeners learn only that the
 * event happened.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class StartGameSignal : Signal
    {
    }

    public class GameStartedSignal : Signal
    {
    }

    public class PostResumeGameSignal : Signal
    {
    }

    public class ResumeGameSafelySignal : Signal
    {
    }

    public class CancelGameSignal : Signal
    {
    }

    public class RemoveGameSignal : Signal
    {
    }
}
