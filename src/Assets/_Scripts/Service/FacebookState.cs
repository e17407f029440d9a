namespace Alsanor.Hex4
{
	// The Facebook sign-in's state (FacebookService.state).
	public enum FacebookState
	{
		NotLoggedIn,
		LoggingIn,
		LoggedIn,
		LoggedOut,
	}
}
