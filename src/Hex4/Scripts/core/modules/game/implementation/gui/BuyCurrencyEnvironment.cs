using System;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Holds only the completion callback, which stays null until assigned.
	/// </summary>
	public class BuyCurrencyEnvironment : IBuyCurrencyEnvironment
	{
		public BuyCurrencyEnvironment ()
		{
		}

		/// <summary>
		/// Gets or sets the complete handler.
		/// Flag indicates whether the transaction was successful.
		/// </summary>
		/// <value>The complete handler.</value>
		public Action<bool> completeHandler {
			get;
			set;
		}
	}
}
