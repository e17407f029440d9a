// In the global namespace, as CharacterBase and CharactersController (global, no using) name it.
/// <summary>Avatar ids: a character's type is its id rounded down to CHARACTER_NUM_LIMIT.</summary>
public static class CharacterConstants
{
	public const int CHARACTER_NUM_LIMIT = 1000;

	// the character types in the avatar tabs' order
	public const int CHARACTER_TYPE_ID_BEAR = 1000;
	public const int CHARACTER_TYPE_ID_DRAGON = 2000;
	public const int CHARACTER_TYPE_ID_PENGUIN = 3000;
	public const int CHARACTER_TYPE_ID_PIG = 4000;
	public const int CHARACTER_TYPE_ID_CAT = 5000;

	// the state a character waits in (the animation "idle")
	public const string STATE_IDLE = "idle";
}
