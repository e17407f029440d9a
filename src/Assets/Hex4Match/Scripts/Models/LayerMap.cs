/*
 * Maps the three board layers to fixed string keys. Get throws for any LayerId without an entry.
 */
namespace Alsanor.Hex4
{
    using System.Collections;
    using System.Collections.Generic;

	public class LayerMap : ILayerMap
	{
		public LayerMap()
		{
			this._map[LayerId.Fields] = "fields";
			this._map[LayerId.Items] = "items";
			this._map[LayerId.Covers] = "covers";
		}

		public string Get (LayerId layerId)
		{
			return this._map[layerId];
		}

		private IDictionary<LayerId, string> _map = new Dictionary<LayerId, string>();
	}
}
