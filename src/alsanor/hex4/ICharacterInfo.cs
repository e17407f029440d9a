namespace Alsanor.Hex4
{
	public interface ICharacterInfo : IUpdateable
	{
	}
}
