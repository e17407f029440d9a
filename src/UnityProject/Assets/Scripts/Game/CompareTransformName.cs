/*
 * Sorts HidePositionField objects by their names read as integers, so "9" comes before "10". A
 * name that is not an integer makes int.Parse throw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CompareTransformName : IComparer<HidePositionField>
{

	public int Compare(HidePositionField a, HidePositionField b)
	{
		int numA = int.Parse(a.name);
		int numB = int.Parse(b.name);
		return Math.Sign(numA - numB);
	}
}
