namespace Alsanor.Hex4
{
	public interface ICornerAnim : IUpdateable
	{
	}
}
