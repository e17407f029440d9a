/*
 * Declares AddNewItemStackSignal, a signal that carries one int argument.
 */
using Entitas;
using UnityEngine;

namespace Alsanor.Hex4 {

    public class AddNewItemStackSignal : strange.extensions.signal.impl.Signal<int> { }

}
