/*
 * Scoring marker component whose amount defaults to 1.
 */
namespace Alsanor.Hex4
{
	public class ToBeScored : Hex4Component
	{
		public ToBeScored()
		{
			amount = 1;
		}
		
		public int amount { get; set; }
	}
}
