/*
 * Signal type carrying an int and an entity to listeners.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{
    public class SpawnItemSignal : Signal<int, Entitas.Entity>
    {
    }
}
