namespace Alsanor.Hex4
{
	public interface ISkill : IUpdateable
	{
	}
}
