/*
 * Gives the string that stands for a board layer (LayerId).
 */
namespace Alsanor.Hex4
{
	public interface ILayerMap
	{
		string Get(LayerId layerId);
	}
}
