namespace Alsanor.Hex4
{
	public interface IBuff : IUpdateable
	{
	}
}
