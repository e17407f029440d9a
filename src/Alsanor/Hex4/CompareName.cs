/*
 * Orders level views by parsing each view's name as a number, so "2" sorts before "10".
 */
using System;
using System.Collections.Generic;
using shaco.Base;
using UnityEngine;
namespace Alsanor.Hex4
{
	public class CompareName_New : IComparer<WorldMapLevelView_New>
	{
		public int Compare (WorldMapLevelView_New a, WorldMapLevelView_New b)
		{
			double numA = Double.Parse(a.name);
			double numB = Double.Parse(b.name);
			return Math.Sign(numA - numB);
		}
	}
}
