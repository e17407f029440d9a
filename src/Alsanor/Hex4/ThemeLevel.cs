using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	// A theme of the themeconfig: the levels from start_level up to the next theme's start, their stars,
	// and the theme's mini characters. Themes over 50 are the events' (ThemeLevelList).
	public class ThemeLevel : IThemeLevel
	{
		public int themeID { get; private set; }
		public string themeName_key { get; private set; }
		// the text of themeName_key, set by the mediators that show it
		public string themeName { get; set; }
		public int start_level { get; private set; }
		// more than 0: the theme has a book in the puzzle book
		public int order { get; private set; }
		// the stars its levels give in all
		public int star { get; private set; }
		public bool isVisible { get; private set; }
		/// <summary>
		/// The same list instance is kept across updates, so references to it stay current.
		/// </summary>
		public List<int> miniID { get; private set; }

		public ThemeLevel()
		{
			miniID = new List<int>();
		}

		/// <summary>
		/// Overwrites every field. order defaults to 0 and is_visible to true. A missing mini_id
		/// leaves miniID empty; clearing first stops entries piling up over repeated updates.
		/// </summary>
		public void Update(JSONNode data)
		{
			themeID = data.GetInt("theme_id");
			themeName_key = data.GetString("theme_name_key");
			start_level = data.GetInt("start_level");
			order = data.GetInt("order", 0);
			star = data.GetInt("star");
			isVisible = data.GetBoolean("is_visible", true);
			miniID.Clear();
			foreach (JSONNode mini in data.GetCollection("mini_id", new JSONArray()))
			{
				miniID.Add(mini.AsInt());
			}
		}
	}
}
