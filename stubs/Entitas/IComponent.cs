// Stand-in for Entitas's IComponent (Entitas is not served by any registry here).
namespace Entitas
{
	// What an entity holds at a component index.
	public interface IComponent
	{
	}

	// The component an index gets when it is added without data (a flag).
	public sealed class FlagComponent : IComponent
	{
		public static readonly FlagComponent instance = new FlagComponent();

		FlagComponent()
		{
		}
	}
}
