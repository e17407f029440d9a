namespace Alsanor.Hex4
{
	/// <summary>A part of the Facebook service, updated by it each frame with the game time.</summary>
	public abstract class FacebookSubService
	{
		protected readonly FacebookService _facebookService;

		protected FacebookSubService(FacebookService facebookService)
		{
			_facebookService = facebookService;
		}

		public abstract void Update(float currentTime);
	}
}
