/*
 * Holds one flag, which tells whether the game has loaded.
 */
namespace Alsanor.Hex4
{
	public interface IGame
	{
		bool loaded { get; set; }
	}
}
