using UnityEngine;
using System.Collections.Generic;

// The cells (AStartIndex children, each at its i,j) that characters stand on.
public class AStartGrid : MonoBehaviour {
	AStartIndex [] indies;

	void Awake () {
		indies = GetComponentsInChildren<AStartIndex>();
	}

	// takes every character off the grid
	public void Clear(){
		for(int i=0;i<indies.Length;++i){
			indies[i].Clear();
		}
	}

	public AStartIndex getGridByIndex(int i, int j){
		for(int ii=0;ii<indies.Length;++ii){
			AStartIndex index = indies[ii];
			if(index.i == i && index.j == j){
				return index;
			}
		}
		return null;
	}

	// a random cell; a free one unless ignoreBlock (null when there is none)
	public AStartIndex getRandomIndex(bool ignoreBlock){
		List<AStartIndex> candidates = new List<AStartIndex>();
		for(int i=0;i<indies.Length;++i){
			if(ignoreBlock || !indies[i].isBlock){
				candidates.Add(indies[i]);
			}
		}
		if(candidates.Count == 0){
			return null;
		}
		return candidates[Random.Range(0, candidates.Count)];
	}
}
