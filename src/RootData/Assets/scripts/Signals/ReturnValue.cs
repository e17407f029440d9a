namespace Alsanor.Hex4
{
	// A value a command hands back to the one that dispatched it a signal.
	public class ReturnValue<T>
	{
		public T value;
	}
}
