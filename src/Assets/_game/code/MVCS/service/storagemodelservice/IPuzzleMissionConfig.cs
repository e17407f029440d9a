/*
 * Settings of one puzzle mission, all readable and writable; as an IUpdateable, an implementation
 * fills them from a JSON node.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public interface IPuzzleMissionConfig : IUpdateable
	{
		int id { get; set; }
		string desc { get; set; }
		string tips { get; set; }
		int missionType { get; set; }
		int picId { get; set; }
		int totalPic { get; set; }
		int goalPara1 { get; set; }
		List<int> goalPara2 { get; set; }
		int countType { get; set; }
		int minLevel { get; set; }
		int maxLevel { get; set; }
		int avatarOnly { get; set; }
		List<int> items { get; set; }
		List<int> mini { get; set; }
	}
}
