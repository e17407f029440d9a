namespace Alsanor.Hex4
{
	public class Custem_Level_Item
	{
	}
}
