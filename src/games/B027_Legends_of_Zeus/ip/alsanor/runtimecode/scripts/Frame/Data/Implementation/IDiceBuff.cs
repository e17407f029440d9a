namespace Alsanor.Hex4
{
	public interface IDiceBuff : IUpdateable
	{
	}
}
