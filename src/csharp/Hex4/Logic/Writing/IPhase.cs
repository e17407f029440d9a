/*
 * A phase of systems; Add returns the phase, so adds can chain.
 */
namespace Alsanor.Hex4
{
	public interface IPhase
	{
		IPhase Add(IHex4System system);
		void Enter(PhaseType type);
		void Update();
		void Stop();
	}
}
