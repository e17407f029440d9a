/*
 * Keeps a sliding window of world map pages under this object. UpdateShowMap turns a level into a
 * 1-based map index, loads the prefab for that page and its neighbours, places each in the middle,
 * right or left slot, and destroys pages that left the window. Loaded pages sit in currentMapList
 * keyed by map index, which preMap, nextMap and currentMap read, so those and
 * CanMovePre/CanMoveNext find nothing until UpdateShowMap has run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using shaco.Base;
using Alsanor.Hex4;

public class WorldMapList : MonoBehaviour
{
	public const int SHOW_MAP_NUM = 3;
	public const int LEVEL_NUM_PER_MAP = 12; //每地图配置关卡数
	public const float WORLD_MPA_POS_LEFT = -2048f; //前前一张地图位置
	public const float WORLD_MPA_POS_RIGHT = 2048f;	//后后一张地图位置													

	public WorldMapTween worldMapTween;
	/// <summary>
	/// Caps the centre page: the shown map index never exceeds this value.
	/// </summary>
	public int MAX_MAP_NUM;
	[HideInInspector]
	public int currentMapIndex;	//当前地图下标
	[SerializeField]
	public GameObject levelNode;

	[SerializeField]
	public GameObject picBubblePreb;

	[HideInInspector]
	public Dictionary<int, GameObject> currentMapList = new Dictionary<int, GameObject>();	//当前模板进程地图控件集合
			
	void Awake()
	{
		// Map keys start at 1, so -1 makes every page lookup miss before the first update.
		currentMapIndex = -1;
	}
	
	public void UpdateShowMap(int level, int maxLevel)
	{
		//根据新关卡信息和关卡长度更新地图
		int currentMapNumByLevel = maxLevel / LEVEL_NUM_PER_MAP;
		int showMapNum = level / LEVEL_NUM_PER_MAP;  

		showMapNum = Mathf.Clamp (showMapNum, 0, MAX_MAP_NUM - 1);
		currentMapIndex = showMapNum + 1;

		int arrayNum = 1;
		GameObject go;

		List<int> showList = new List<int> ();//实际显示地图集合
		showList.Add (currentMapIndex);//当前地图必须显示

		//获取显示集合
		for (int i = 1; i <= arrayNum; i++) 
		{				
			int temp = currentMapIndex + i;
			if (temp <= currentMapNumByLevel) 
				showList.Add (currentMapIndex + i);

			// This can be 0 on the first page; CreateMap returns null for it, so nothing is
			// loaded.
			temp = currentMapIndex -i ;
			if(temp <= currentMapNumByLevel)
				showList.Add (currentMapIndex - i);
		}

		// An empty dictionary means nothing is loaded yet, so every page is created and no cleanup
		// pass is needed.
		if(currentMapList.Count == 0)//首次加载
		{
			for(int index = 0; index < showList.Count; index++)//加载有效地图
			{
				int mapIndex = showList[index];					
				go = CreateMap(mapIndex);
				if(go != null)
				{
					AddMap (mapIndex, go);

					if(mapIndex == currentMapIndex) //正中间位置
						PlaceMiddle(go);
					else if(mapIndex > currentMapIndex)//右侧
						PlaceRight(go);
					else//左侧
						PlaceLeft(go);
				}
			}
		}
		else//地图更新
		{
			//加载或定位 有效地图
			for(int index = 0; index < showList.Count; index++)
			{
				int mapIndex = showList[index];					
				if(!currentMapList.ContainsKey (mapIndex)) //如果地图还没有
				{
					go = CreateMap(mapIndex);
					if(go != null) 
						AddMap (mapIndex, go);
				}
				else 
				{
					go = currentMapList[mapIndex];
				}

				if(go != null)
				{
					//定位
					if(mapIndex == currentMapIndex) //正中间位置
						PlaceMiddle(go);
					else if(mapIndex > currentMapIndex)//右侧
						PlaceRight(go);
					else//左侧
						PlaceLeft(go);
				}					
			}

			//删除无效地图
			List<int> keyList = new List<int>();
			// Keys are copied first because RemoveMap changes the dictionary while it is walked.
			keyList.AddRange (this.currentMapList.Keys);
			for(int index = 0; index < keyList.Count; index++)
			{
				int keyMapIndex = keyList[index];
				if(!showList.Contains(keyMapIndex))
				{
					RemoveMap(keyMapIndex); //删掉无效地图
				}
			}
		}
	}
	
	private void PlaceMiddle (GameObject map)
	{
		map.SetActive(true);
		map.transform.localPosition = Vector3.zero;
		map.transform.localScale = Vector3.one;
	}
	
	public void PlaceRight (GameObject map)
	{
		map.SetActive(true);
		// Same offset as WORLD_MPA_POS_RIGHT; scale is reset because a tween may have changed it.
		map.transform.localPosition = new Vector3 (2048f, 0.0f, 0.0f);
		map.transform.localScale = Vector3.one;
	}
	
	public void PlaceLeft (GameObject map)
	{
		map.SetActive(true);
		map.transform.localPosition = new Vector3 (-2048f, 0.0f, 0.0f);
		map.transform.localScale = Vector3.one;
	}
	
	public bool CanMovePre()
	{
		if(preMap != null)
			return true;

		return false;
	}
	
	public bool CanMoveNext()
	{
		if(nextMap != null)
			return true;
		
		return false;
	}
			
	public  GameObject preMap
	{
		get 
		{
			GameObject map = null;
			currentMapList.TryGetValue(currentMapIndex - 1, out map);
			return map;
		}
	}
	
	public GameObject nextMap
	{
		get
		{
			GameObject map = null;
			currentMapList.TryGetValue(currentMapIndex + 1, out map);
			return map;
		}
	}
	
	public GameObject currentMap
	{
		get 
		{
			GameObject map = null;
			currentMapList.TryGetValue(currentMapIndex, out map);
			return map;
		}
	}
	
	private void AddMap(int index, GameObject map)
	{
		// Dictionary.Add throws on a key already present; callers only add indices not yet loaded.
		currentMapList.Add(index, map);
		map.transform.SetParent(transform);
	}
	
	private void RemoveMap(int index)
	{
		GameObject map = null;
		currentMapList.TryGetValue (index, out map);
		if(map != null)
		{
			WorldMapPath_New path = map.GetComponent<WorldMapPath_New>();
			// The avatar is moved to this object's parent and hidden so it is not destroyed with
			// the page.
			if (path._avatar != null){ 
				path._avatar.transform.SetParent(transform.parent);
				path._avatar.gameObject.SetActive(false);
				path._avatar = null;
			}	

			currentMapList.Remove (index);
			GameObject.Destroy (map);
		}
	}

	private GameObject CreateMap(int index)
	{
		if(index < 1) return null;

		// Prefabs are found by 1-based index in the name, and the instance gets the same name.
		GameObject prefabMap = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/UI/NGUI/WorldMap/Map" + index) as GameObject;            
		if(prefabMap == null) return null;
		
		GameObject go = GameObject.Instantiate(prefabMap) as GameObject;
		go.name = "Map" + index;

		return go;
	}
	
}
