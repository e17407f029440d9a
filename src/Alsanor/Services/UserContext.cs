namespace Alsanor.Services
{
	/// <summary>The SBS account the game is signed in as.</summary>
	public class UserContext
	{
		public string user_id { get; set; }
	}
}
