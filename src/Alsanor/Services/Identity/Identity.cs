namespace Alsanor.Services.Identity
{
	/// <summary>A player's identity at a sign-in provider (Google Play, Facebook).</summary>
	public class Identity
	{
		public Identity(string provider, string id, string name)
		{
			this.provider = provider;
			this.id = id;
			this.name = name;
		}

		public string provider { get; private set; }
		public string id { get; private set; }
		public string name { get; private set; }
	}
}
