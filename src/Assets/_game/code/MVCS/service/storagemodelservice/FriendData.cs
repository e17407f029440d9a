/*
 * 好友数据
 */
using UnityEngine;

namespace Alsanor.Hex4 {
	public class  FriendData
	{
		public FriendData ()
		{
		}

		public string name { get; set; }
		
		public string fb_id { get; set; }
		
		public string uid { get; set; }
		
		public int stars { get; set; }
		
		public int level { get; set; }
		
		public int rank { get; set; }
		
		public bool is_local { get; set; }
		
		public string banner { get; set; }
		
		private int _avatar;
		/// <summary>
		/// Values 0, above 100 + GiftHeadNum, or between NormalHeadNum and 100 exclusive are stored
		/// as 1; others are kept. With NormalHeadNum 20 and GiftHeadNum 10, 25 and 111 become 1
		/// while 105 stays.
		/// </summary>
		public int avatar { get {return _avatar;}
			set {
				if(value == 0 || value > 100+Settings.GiftHeadNum
				   || (value < 100 && value > Settings.NormalHeadNum)){
					_avatar = 1;
				}else{
					_avatar = value;
				}
			}
		}
		
		public Sprite head;
	}

}
