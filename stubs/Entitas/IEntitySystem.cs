// Stand-in for Entitas's system interfaces (Entitas is not served by any registry here).
namespace Entitas
{
	// A system walks the entities of its collection once per Execute.
	public interface IEntitySystem
	{
		void Execute();
	}

	// A system that reacts to entities as they come to match; the code names it only as a constraint.
	public interface IReactiveSubEntitySystem
	{
	}
}
