/*
 * Runs one game frame from its elapsed time, with the game's phases and command queue.
 */
namespace Alsanor.Hex4
{
	public interface IGameFrameUpdate
	{
		IGamePhases phases { get; set; }
		ICommandQueue commandQueue { get; set; }
		void OnGameFrameUpdate(float deltaTime);
	}
}
