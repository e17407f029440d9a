/*
 * Loads theme level configs from the "content" array and keeps them sorted by start_level. While
 * loading it counts themes with a positive order as event books when the id is above 50 and normal
 * books when it is below 50. getThemeByLevel depends on that sort.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using shaco;

namespace Alsanor.Hex4
{
	public class ThemeLevelList : IThemeLevelList, IUpdateable
	{
		private  List<IThemeLevel> _themeLevels = new List<IThemeLevel>();
		private int eventCount;
		private int normalCount;

		public List<IThemeLevel> themeLevels
		{
			get{ return _themeLevels;}
		}

		/// <summary>
		/// Keeps the last theme whose start_level is at or below the level. Example: start levels
		/// 1, 20 and 40 with level 25 give the theme at 20. A level below every start gives null.
		/// </summary>
		public IThemeLevel getThemeByLevel(int level)
		{
			IThemeLevel theme_level = null;
			for (int i = 0; i < themeLevels.Count; i++)
			{
				IThemeLevel item = themeLevels[i];
				if (level >= item.start_level)
				{
					theme_level = item;
				}
			}
			return theme_level;
		}

		public IThemeLevel getThemeByID(int id)
		{
		    for (int i = 0; i < themeLevels.Count; i++)
		    {
		        IThemeLevel item = themeLevels[i];
		        if (item.themeID == id)
		        {
		            return item;
		        }
		    }
		    return null;
		}
		
		public  void Update (JSONNode data)
		{
			themeLevels.Clear();
			eventCount = 0;
			normalCount = 0;

			JSONArray array = data.GetCollection("content");
			foreach(var node in array)
			{	
				IThemeLevel item = new ThemeLevel();
				item.Update(node);
				// A theme id of exactly 50, or an order of 0 or less, is counted in neither total.
				if (item.themeID > 50 && item.order > 0)
				{
					eventCount++;
				}
				else if (item.themeID < 50 && item.order > 0)
				{
					normalCount++;
				}
				themeLevels.Add(item);
			}
			// 增加排序
			themeLevels.Sort((a,b)=>
			{
				return a.start_level.CompareTo(b.start_level);
			});
		}

		public int GetTotalEventBooks()
		{
			return eventCount;
		}
		
		public int GetTotalNormalBooks()
		{
			return normalCount;
		}
	}
}
