namespace Alsanor.Hex4
{
	// A round's state: set up, waiting for the first move, being played, or free play.
	public enum GameMode
	{
		/// <summary>
		/// Init is first, so an unset mode reads as Init.
		/// </summary>
		Init,
		Idle,
		Running,
		Free,
	}
}
