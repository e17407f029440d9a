/*
 * Stores a one-way map from one board index to another for each layer. The constructor and Reset
 * both create an empty dictionary for every LayerId, so no lookup meets a missing layer.
 */
using System.Collections.Generic;
using Entitas;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    public class Connections : IConnections
    {
        private IDictionary<LayerId, IDictionary<int, int>> _connectionMap = 
            new Dictionary<LayerId, IDictionary<int, int>>();

        public Connections()
        {
            foreach (var layerId in EnumUtils.GetValues<LayerId>())
            {
                _connectionMap[layerId] = new Dictionary<int,int>();
            }
            
        }

        [PostConstruct]
        public void Reset()
        {
            _connectionMap.Clear();
            foreach (var layerId in EnumUtils.GetValues<LayerId>())
            {
                _connectionMap[layerId] = new Dictionary<int,int>();
            }
        }

        /// <summary>
        /// A second call with the same from replaces the earlier target. Only the from-to direction
        /// is stored, so GetConnection with to does not return from.
        /// </summary>
        public void AddConnection(LayerId layerId, int from, int to)
        {
            _connectionMap[layerId][from] = to;
        }

        /// <summary>
        /// An index with no entry in the layer gives -1.
        /// </summary>
        public int GetConnection(LayerId layerId, int index)
        {
            int connectedTo = -1;
            if (!_connectionMap[layerId].TryGetValue(index, out connectedTo))
            {
                connectedTo = -1;
            }
            return connectedTo;
        }
    }
}
