/*
 * Loads world entries, each with a starting level index, a background and a sound, from the
 * content array. GetWorldFor picks the last entry whose start is at or below a level index.
 */
using System.Collections;
using System.Collections.Generic;

using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class Worlds:IUpdateable,IWorlds
	{
		private IList<World> _worlds = new List<World>();
		
		public void Update(JSONNode data)
		{
            _worlds.Clear();
			JSONArray list = data.GetCollection(ServerKeys.content);
			
			for (int i=0,count=list.Count; i<count; i++)
			{
				JSONNode wData = list[i];
				
				var world = new World()
				{
					startIndex = wData.GetInt(ServerKeys.content_start),
					background = wData.GetString(ServerKeys.content_background),
					sound = wData.GetString(ServerKeys.content_sound)
			    };
				
				_worlds.Add(world);
			}
		}
		
		/// <summary>
		/// Example: starts 0, 20 and 40 with index 25 give the second world; an index below every
		/// start falls back to the first.
		/// </summary>
		public World GetWorldFor(int levelIndex)
		{
			for(int i=_worlds.Count-1; i >= 0; i--)
			{
				var world = _worlds[i];
				if (world.startIndex <= levelIndex)
				{
					return world;
				}
			}
			return _worlds[0];
		}
	}
}
