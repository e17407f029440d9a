/*
 * A mediatable boost button: its owner sets the lock state, discount, amount label, refill ratio
 * and icon, and can read its index.
 */
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
	public interface IBoostButtonView : IMediatableView
	{
		bool unlocked { set; }
		int index { get; }
		bool showDiscount { set; }
		string discountRate { set; }
		bool showAmount { set; }
		string label { set; }
		float refillRatio { set; }
		void SetIcon(string iconstr);
	}
}
