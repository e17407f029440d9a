/*
 * Plain field holder for one ranking entry: rank, score, avatar, name, fb_id and self flag.
 */
namespace Alsanor.Hex4
{
	public class PlayerScore
	{
		public PlayerScore ()
		{
		}
		public int rank;
		
		public int score;
		
		public string avatar;
		
		public string name;
		
		public string fb_id;
		
		public bool self;
	}
}
