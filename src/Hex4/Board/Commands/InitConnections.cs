/*
 * Pairs up board cells that share a connection id, separately on each layer. Cells whose item has
 * a Connection component are grouped by id, and each id held by exactly two cells is registered in
 * IConnections in both directions; ids found on one cell or on three or more are ignored. Example:
 * an id on cells 5 and 17 of a layer adds 5 to 17 and 17 to 5.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class InitConnections : Command
    {
        [Inject]
        public IBoard board { get; set; }
        [Inject]
        public IConnections connections { get; set; }

        public override void Execute()
        {
            foreach (var layer in Alsanor.Utils.EnumUtils.GetValues<LayerId>())
            {
                var connectionItemsById = new Dictionary<string, List<int>>();

                foreach (var i in board.allIndices)
                {
                    var item = board.GetItemAt(layer, i);
                    // HasComponent is called directly on the result of GetItemAt, so every index
                    // must yield an item on every layer.
                    if (item.HasComponent(CId.Connection))
                    {
                        var connection = item.GetComponent<Connection>(CId.Connection);
                        var connectId = connection.id;

                        List<int> indices;
                        if (!connectionItemsById.TryGetValue(connectId, out indices))
                        {
                            indices = new List<int>();
                            connectionItemsById[connectId] = indices;
                        }
                        indices.Add(i);
                    }
                }

                foreach (var indices in connectionItemsById.Values)
                {
                    if (indices.Count == 2)
                    {
                        connections.AddConnection(layer, indices[0], indices[1]);
                        connections.AddConnection(layer, indices[1], indices[0]);
                    }
                }
            }
        }
    }
}
