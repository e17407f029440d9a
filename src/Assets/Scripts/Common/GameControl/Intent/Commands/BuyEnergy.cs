/*
 * Declares a signal that carries one bool argument.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Pitaya.Services;

namespace Alsanor.Hex4
{
    public class BuyEnergySignal : strange.extensions.signal.impl.Signal<bool>
    {}
}
