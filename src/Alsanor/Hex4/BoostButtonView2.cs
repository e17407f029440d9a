namespace Alsanor.Hex4
{
	// The boost bar's button 2: a button of its own interface, so that BoostButtonMediator mediates each button apart.
	public class BoostButtonView2 : BoostButtonView, IBoostButtonView2
	{
	}
}
