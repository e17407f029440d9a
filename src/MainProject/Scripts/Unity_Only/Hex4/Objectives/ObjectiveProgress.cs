/*
 * Three constructors: counts only; an item type, whose lowercased enum name is its single icon and
 * which marks a boss objective; or colors, each mapped to a sprite id by IColors. isHideLabel and
 * displayText are left for the caller to set.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	// How far one objective of a level is, and the icons (sprite names) that show it.
	public class ObjectiveProgress
	{
		public ObjectiveProgress(int collected, int target)
		{
			this.collected = collected;
			this.target = target;
			objectives = new List<string>();
		}

		public ObjectiveProgress(int collected, int target, ItemTypeId typeId) : this(collected, target)
		{
			// The enum name is lowercased as the icon, so ItemTypeId.Boss gives "boss".
			objectives.Add(typeId.ToString().ToLower());
			isBossObjective = typeId == ItemTypeId.Boss;
		}

		public ObjectiveProgress(int collected, int target, IList<ColorId> colorIds, IColors colors) : this(collected, target)
		{
			foreach (var colorId in colorIds)
			{
				objectives.Add(colors.GetSpriteId(colorId));
			}
		}

		public int collected { get; private set; }
		public int target { get; private set; }
		public IList<string> objectives { get; private set; }
		public bool isBossObjective { get; private set; }
		public bool isHideLabel { get; set; }
		public string displayText { get; set; }

		public bool isComplete
		{
			// Reaching or passing the target counts: 5 of 5 and 6 of 5 are both complete, and a
			// target of 0 is complete from the start.
			get { return collected >= target; }
		}
	}
}
