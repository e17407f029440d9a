/*
 * Raises onFrameUpdate with a float on each frame update.
 */
namespace Alsanor.Hex4
{
	public interface ITickService
	{
		event System.Action<float> onFrameUpdate;
	}
}
