/*
 * Signal carrying an event id, source entity, indices and a color.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class ShowLightningBoltEffectSignal : Signal<ItemEventId, Entitas.Entity, List<int>, ColorId> {}
}
