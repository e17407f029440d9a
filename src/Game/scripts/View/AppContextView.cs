namespace Alsanor.Hex4
{
	public class AppContextView : ContextView
	{
		public override IHex4Context GetContext()
		{
			return new AppContext(this);
		}
	}
}
