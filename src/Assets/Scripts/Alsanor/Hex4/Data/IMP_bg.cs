namespace Alsanor.Hex4
{
	public interface IMP_bg : IUpdateable
	{
	}
}
