/*
 * Holds one mutable flag, showPlayWithFriends, which is false on a new instance.
 */
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class Social : ISocial {
		

		public Social (){
        }
		
		public bool showPlayWithFriends
		{
			get;
			set;
		}
	}
}
