/*
 * Keeps connections by layer, each from one index to another, and looks one up by index.
 */
namespace Alsanor.Hex4
{
	public interface IConnections
	{
		void AddConnection(LayerId layerId, int from, int to);
		int GetConnection(LayerId layerId, int index);
	}
}
