namespace Alsanor.Services.Identity
{
	/// <summary>The player's identity belongs to another account; the game resolves it.</summary>
	public class IdentityConflict
	{
		public string ConflictType { get; set; }
	}
}
