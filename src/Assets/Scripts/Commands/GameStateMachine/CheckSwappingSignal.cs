/*
 * Declares CheckSwappingSignal, a signal that is dispatched with no arguments.
 */
using strange.extensions.signal.impl;


namespace Alsanor.Hex4 {
    public class CheckSwappingSignal : strange.extensions.signal.impl.Signal {}
}
