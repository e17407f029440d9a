/*
 * A plain data record for one boost-shop entry; InitBoostPackages copies each field into a package
 * view.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class BoostVO
	{
		public string name;
		public string description;
		public string info;
		public BoostType type;
		public string buyButtonText;
		public int iconIndex;
		public int price;
	}
}
