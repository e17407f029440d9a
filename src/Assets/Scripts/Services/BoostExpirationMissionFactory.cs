/*
 * Defines MissionVO, a plain mission record whose snake_case fields are filled by one constructor.
 */
using Newtonsoft.Json.Linq;
using Pitaya;
using Pitaya.Services;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class MissionVO
	{
		public int mission_type;
		public int mission_param;
		public int done_times;
		public bool replace;

		/// <summary>
		/// Because of the defaults, new MissionVO(3) gives type 3, param 0, done_times 1 and
		/// replace false.
		/// </summary>
		public MissionVO(int type, int param = 0, int done_times = 1, bool replace = false)
		{
			this.mission_type = type;
			this.mission_param = param;
			this.done_times = done_times;
			this.replace = replace;
		}
	}
}
