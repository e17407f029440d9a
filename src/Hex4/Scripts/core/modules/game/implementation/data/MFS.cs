/*
 * Mutable holder for an MFS type string, users to ignore, a parameter dictionary and a flag for
 * including users already playing. Reset, which the constructor also runs, swaps in new empty
 * collections, clears the type and turns the flag back on.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class MFS : IMFS {
		
		public MFS (){
			Reset ();
        }
		
        public List<FacebookUser> ignoreUsers
        {
            get;
            set;
        }
		
		public string type
		{
			get;
			set;
		}
		
		public Dictionary<string, object> parameters
		{
			get;
			set;
		}

        public bool includeUsersPlayingGame
        {
            get;
            set;
        }

		public void Reset ()
		{
            type = string.Empty;
            ignoreUsers = new List<FacebookUser> ();
            parameters = new Dictionary<string, object> ();
            includeUsersPlayingGame = true;
		}
	}
}
