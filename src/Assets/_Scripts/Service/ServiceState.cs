namespace Alsanor.Hex4
{
	// What an async service (IAsyncService) is doing.
	public enum ServiceState
	{
		Idle,
	}
}
