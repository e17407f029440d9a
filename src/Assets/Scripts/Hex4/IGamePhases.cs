/*
 * Registers IPhase objects by PhaseType, enters one by type, and updates them.
 */
namespace Alsanor.Hex4
{
	public interface IGamePhases
	{
		PhaseType currentType { get; }
		bool IsInit();
		void Clear();
		void Add(PhaseType type, IPhase phase);
		void Enter(PhaseType type);
		void Update();
	}
}
