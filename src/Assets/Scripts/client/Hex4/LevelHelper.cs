/*
 * Pairs a level index with a comma-separated string of user entries and splits that string on
 * demand.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class LevelHelper
	{
        public LevelHelper()
        {
            users = string.Empty;
        }

		public int levelIndex {
			get;
			set;
		}

		public string users {
			get;
			set;
		}

		/// <summary>
		/// An empty string counts as 0; otherwise the result is the number of comma-split pieces,
		/// so "a,b" gives 2.
		/// </summary>
		public int Count(){
			return users.Length == 0 ? 0 : users.Split(new char[]{ ',' }).Length;
		}

		public List<string> UserList(){
            var value = new List<string>();
			var s = users.Split(new char[]{ ',' });
			foreach (string item in s) {
				value.Add (item);
			}
			return value;
		}
	}
}
