/*
 * Grid of placement cells laid out in `row` × `column`. It picks starting cells that leave `num`
 * consecutive free columns to the right, none of them in a forbidden list of numeric cell names.
 * Awake collects the cells and sorts the item positions, then ResetGrid fills the 2D grid, a name
 * map and the list of starting keys. RemovePosition and AddPosition take cells out of play and put
 * them back. GetRandomPosition picks one valid start at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionGrid : MonoBehaviour
{
	public int row;
	public int column;

	[HideInInspector]
	public HidePositionField [] itemPositions;
	public GameObject itemPositionGroup;
	public GameObject avatarPositionGroup;
	AStartIndex [] indies;
	AStartIndex[,] grid;
	/// <summary>
	/// Names of cells still usable as starts, sorted as strings, so "10" comes before "2".
	/// </summary>
	List<string> index_keys = new List<string>();
	Dictionary<string, AStartIndex> name_index_map = new Dictionary<string, AStartIndex>();

	void Awake ()
	{
		indies = GetComponentsInChildren<AStartIndex>();

		itemPositions = itemPositionGroup.GetComponentsInChildren<HidePositionField>();
		// Numeric order, so itemPositions[0] is the field with the lowest numeric name.
		System.Array.Sort(itemPositions, new CompareTransformName());
		ResetGrid();
	}

	public void ClearItems()
	{
		for(int i=0;i<itemPositions.Length;++i)
		{
			Transform component = itemPositions[i].transform;
			NGUITools.DestroyChildren(component.transform);
		}
	}
	public void ClearAvatar()
	{
		for (int i=0;i<indies.Length;++i)
		{
			AStartIndex indics = indies[i];
			NGUITools.DestroyChildren(indics.transform);
		}
	}

	public void ResetGrid()
	{
		grid = null;
		grid = new AStartIndex[row,column];

		for(int i=0;i<row;++i)
		{
			for(int j=0;j<column;++j)
			{
				grid[i,j] = null;
			}
		}
		name_index_map.Clear();
		index_keys.Clear();
		for (int i=0;i<indies.Length;++i)
		{
			AStartIndex indics = indies[i];
			// Each cell's i and j must lie within row and column, or the array index throws.
			grid[indics.i, indics.j] = indics;
			string key = indics.gameObject.name;			
			name_index_map[key] = indics;
			index_keys.Add(key);
		}
		index_keys.Sort();
	}

	public List<AStartIndex> GetValidPositions(int num, List<int> forbiddenPos)
	{		
		List<AStartIndex> result = new List<AStartIndex>();
		for(int i=0; i<index_keys.Count; ++i)
		{
			AStartIndex start = GetPositionByName(index_keys[i]);
			// A start is kept only if its span fits on free cells and none of the span's cells is
			// forbidden.
			bool isOK = IsSpaceOKByNum(start, num, forbiddenPos);
			if(isOK == true)
			{
				bool containPos = IsContainForbiddenPos(i, num, forbiddenPos);
				if(!containPos)
				{
					result.Add(start);
				}
			}
		}
		return result;
	}

	bool IsContainForbiddenPos(int start, int num, List<int> forbiddenPos)
	{
		AStartIndex startPos = GetPositionByName(index_keys[start]);
		for(int i=0;i<num;++i)
		{
			int tarCol = startPos.j + i;
			if(tarCol < column && grid[startPos.i, tarCol] != null)
			{
				// Cell names must parse as integers; forbiddenPos holds those numbers.
				int value = int.Parse(grid[startPos.i, tarCol].name.Trim());
				if(forbiddenPos != null && forbiddenPos.Contains(value))
					return true;
			}
		}
		return false;
	}

	public AStartIndex GetPositionByName(string name)
	{
		return name_index_map[name];
	}

	bool IsSpaceOKByNum(AStartIndex start, int num, List<int> forbiddenPos)
	{
		// The start's own name must parse as an integer.
		int value = int.Parse(start.name.Trim());
		if(forbiddenPos != null && forbiddenPos.Contains(value))
		{
			return false;
		}

		int row = start.i;
		int col = start.j;
		for(int i=0;i<num;++i)
		{
			int tarCol = col + i;
			// A span past the last column fails: with column 5, j = 3 and num = 3 it needs column
			// 5, so it returns false.
			if(tarCol >= column) 
			{
				return false;
			}
			if(grid[row, tarCol] == null)
			{
				return false;
			}
		}
		return true;
	}

	public AStartIndex GetRandomPosition(int num, List<int> forbiddenPos = null)
	{		
		List<AStartIndex> result = GetValidPositions(num, forbiddenPos);
		if(result.Count == 0)
		{
			return null;
		}
		// The int overload of Random.Range excludes its maximum, so every valid start is equally
		// likely.
		int randIndex = UnityEngine.Random.Range(0, result.Count);
		return result[randIndex];
	}	

	public void RemovePosition(AStartIndex start, int num)
	{
		int row = start.i;
		int col = start.j;
		for(int i=0; i<num; ++i)
		{
			int tarCol = col + i;
			if(tarCol >= column)
				break;
			// Only the start's own key leaves index_keys. The other cells in the span stay listed,
			// but they are rejected later because their own grid slot is now null.
			index_keys.Remove(start.gameObject.name);
			grid[row, tarCol] = null;
		}
	}

	public void AddPosition(int i, int j)
	{
		// GetIndex falls back to the last cell when none matches, so (i, j) must name an existing
		// cell.
		AStartIndex index = GetIndex(i, j);
		grid[i, j] = index;
		if(index_keys.Contains(index.gameObject.name) == false)
			index_keys.Add(index.gameObject.name);
	}

	AStartIndex GetIndex(int i, int j)
	{
		AStartIndex result = null;
		for(int ii=0;ii<indies.Length;++ii)
		{
			result = indies[ii];
			if(result.i == i && result.j == j)
			{
				return result;
			}
		}
		return result;
	}

	void Start () {
	}
}
