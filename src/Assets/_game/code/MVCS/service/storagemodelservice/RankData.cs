/*
 * Holds one page of ranking results: totals, page count, page size, current page, the FriendData
 * entries and a status code.
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	public class RankData
	{
		public RankData ()
		{
		}
		
		public int totals { get; set; }
		
		public int pages { get; set; }
		
		public int pageSize { get; set; }
		
		public int page { get; set; }

		public FriendData[] content { get; set; }
		
		public int status { get; set; }
	}
}
