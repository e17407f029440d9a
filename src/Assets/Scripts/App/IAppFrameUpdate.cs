/*
 * Takes a frame's update with its deltaTime, and is given the time ticker, settings, energy, user,
 * activity config and the save-user signal to use there.
 */
namespace Alsanor.Hex4
{
	public interface IAppFrameUpdate
	{
		ITimeTicker timeTicker { get; set; }
		ISettings settings { get; set; }
		IEnergy energy { get; set; }
		IUser user { get; set; }
		IActivityConfig activity { get; set; }
		SaveUserSignal saveUser { get; set; }
		void OnFrameUpdate(float deltaTime);
	}
}
