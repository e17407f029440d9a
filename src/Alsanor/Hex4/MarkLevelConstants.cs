/*
 * Integer codes for two mark levels: Question is 1, Stone is 2.
 */
namespace Alsanor.Hex4
{
	public static class MarkLevelConstants
	{
		public const int Question = 1;
		public const int Stone = 2;
	}
}
