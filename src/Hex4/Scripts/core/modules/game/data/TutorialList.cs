/*
 * Keeps tutorials keyed by level name and rebuilds them from the "content" array on each Update; a
 * later entry with the same level name replaces an earlier one. GetTutorial never returns null:
 * unknown names give the single empty Tutorial created in the constructor.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class TutorialList : IUpdateable, ITutorialList
	{
		private ITutorial _noTutorial;
		private readonly IDictionary<string, ITutorial> _tutorials = new Dictionary<string, ITutorial>();

		public TutorialList ()
		{
			_noTutorial = new Tutorial ();
		}

		public void Update (JSONNode data)
		{
			_tutorials.Clear ();
			var tutoData = data.GetCollection ("content");
			foreach (var node in tutoData) {
				var levelName = node.GetString ("levelName");
				ITutorial tutorial = new Tutorial ();
				tutorial.Update (node);
				_tutorials [levelName] = tutorial;
			}
		}

		public ITutorial GetTutorial (string levelName)
		{
			ITutorial tutorial = null;
			_tutorials.TryGetValue (levelName, out tutorial);
			return tutorial ?? _noTutorial;
		}
	}
}
