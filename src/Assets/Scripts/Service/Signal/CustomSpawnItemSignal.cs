/*
 * Signal type carrying an int, an entity and a string.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;
using Entitas;

namespace Alsanor.Hex4
{
    public class CustomSpawnItemSignal : Signal<int, Entitas.Entity, String>
    {
    }
}
