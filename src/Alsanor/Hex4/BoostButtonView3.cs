namespace Alsanor.Hex4
{
	// The boost bar's button 3: a button of its own interface, so that BoostButtonMediator mediates each button apart.
	public class BoostButtonView3 : BoostButtonView, IBoostButtonView3
	{
	}
}
