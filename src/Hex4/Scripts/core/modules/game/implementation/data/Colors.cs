/*
 * Maps ColorId values to display colors, sprite names and string codes. The constructor numbers
 * each enum value in the order EnumUtils.GetValues returns it. It stores that number as the code
 * and maps "Color" plus the code back to the id, so GetColorCode gives "3" while GetColorId
 * expects "Color3". allColors lists the six playable colors, without None and Random.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
	public class Colors : IColors
	{
		public const string COLOR = "Color";
		private IList<ColorId> _colorIds;
		private IDictionary<ColorId, string> _idCodeMap = new Dictionary<ColorId, string> ();
		private IDictionary<string, ColorId> _codeIdMap = new Dictionary<string, ColorId> ();

		private IDictionary<ColorId, Color> _colorMap = new Dictionary<ColorId, Color> {
			{ ColorId.Color0, Hex4Color.LIGHT_BLUE },
			{ ColorId.Color1, Hex4Color.PINK },
			{ ColorId.Color2, Hex4Color.YELLOW },
			{ ColorId.Color3, Hex4Color.RED },
			{ ColorId.Color4, Hex4Color.BLUE },
			{ ColorId.Color5, Hex4Color.GREEN },
			{ ColorId.None, Hex4Color.WHITE },
			{ ColorId.Random, Hex4Color.WHITE },
		};

		private IDictionary<ColorId, string> _spriteMap = new Dictionary<ColorId, string> {
			{ ColorId.Color0, "lightblue" },
			{ ColorId.Color1, "pink" },
			{ ColorId.Color2, "yellow" },
			{ ColorId.Color3, "red" },
			{ ColorId.Color4, "blue" },
			{ ColorId.Color5, "green" },
			{ ColorId.None, string.Empty },
			{ ColorId.Random, string.Empty },
		};


		public Colors ()
		{
			_colorIds = new List<ColorId>(EnumUtils.GetValues<ColorId>());

			int i = 0;
			foreach (ColorId colorId in _colorIds) {
				string colorCode = i.ToString();
				_idCodeMap [colorId] = colorCode;
				_codeIdMap [COLOR + colorCode] = colorId;
				i++;
			}

			allColors = new List<ColorId> {
				ColorId.Color0,
				ColorId.Color1,
				ColorId.Color2,
				ColorId.Color3,
				ColorId.Color4,
				ColorId.Color5
			};
		}


		public IList<ColorId> allColors{
			get;
			private set;
		}

		public Color GetColor (ColorId id)
		{
			return _colorMap[id];
		}

		public string GetColorCode (ColorId id)
		{
			return _idCodeMap [id];
		}

		public ColorId GetColorId (string code)
		{
			// Expects the prefixed form such as "Color2"; a code not in the map throws
			// KeyNotFoundException.
			return _codeIdMap [code];
		}

		public string GetSpriteId (ColorId id)
		{
			return _spriteMap [id];
		}

		public IList<ColorId> GetColorIds (ColorId startId)
		{

			int index = _colorIds.IndexOf (startId);
			List<ColorId> list = new List<ColorId> ();
			int count = _colorIds.Count - 1;

			for (int i = 0; i < count; i++) {
				// Uses count as the total number of ids minus one, so the last id in _colorIds
				// never appears. Indexes wrap around from startId's position; for example, with
				// eight ids and startId at index 2, count is 7 and the result holds indexes 2 to
				// 6, then 0 and 1.
				int j = (i + index) % count;
				ColorId colorId = _colorIds [j];
				list.Add (colorId);
			}

			return list;
		}

		public ColorId GetRandColor()
		{
			int count = allColors.Count - 1;
			// Unity's integer Random.Range excludes its upper bound. With six colors, count is 5
			// and index runs 0 to 4, so this method never picks Color5.
			int index = Random.Range (0, count);

			return allColors [index];
		}

		public ColorId GetRandomColor ()
		{
			int count = allColors.Count;
			// Here the bound is 6, so index runs 0 to 5 and any of the six colors can be picked.
			int index = Random.Range (0, count);

			return allColors [index];
		}
	}
}
