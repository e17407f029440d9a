/*
 * Built only from a ConfirmUIState, by an explicit cast, and read back implicitly as an int, so it
 * passes wherever a state number is expected; a default instance holds 0.
 */
namespace Alsanor.Hex4
{
	/// <summary>A ConfirmUIState as the common confirm's state number (ICommonConfirm.state).</summary>
	public struct CommonConfirmUIState
	{
		private readonly int _state;

		private CommonConfirmUIState(int state)
		{
			_state = state;
		}

		public static explicit operator CommonConfirmUIState(ConfirmUIState state)
		{
			return new CommonConfirmUIState((int)state);
		}

		public static implicit operator int(CommonConfirmUIState state)
		{
			return state._state;
		}
	}
}
