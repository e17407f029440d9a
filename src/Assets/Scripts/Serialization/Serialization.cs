/*
 * Component holding text keyed by layout layer name, which SerializeBoard writes into that layer's
 * grid.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class Serialization : Hex4Component
	{
		public IDictionary<string, string> data {
			get;
			private set;
		}
		public Serialization()
		{
			data = new Dictionary<string, string>();
		}
		
	}
}
