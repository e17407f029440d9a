/*
 * Rebuilds the injected layouts map from the board. For each layer type, every cell whose item
 * carries Serialization writes its text into named grids of dash rows. Each group is stored under
 * the lower-case layer type name.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class SerializeBoard : strange.extensions.command.impl.Command
	{
		[Inject]
		public IDictionary<string, IDictionary<string, IList<string>>> layouts { get; set; }
		[Inject]
		public IBoard board { get; set; }
		[Inject]
		public ILevel level { get; set; }

		public override void Execute()
		{
			foreach (LayerId layerType in Enum.GetValues(typeof(LayerId))) {
				var layerGroup = new Dictionary<string, IList<string>>();
				for (int i = 0; i < board.count; i++) {
					var item = board.GetItemAt (layerType, i);
					if (!item.HasComponent (CId.Serialization)) {
						continue;
					}
					var serialization = item.GetComponent<Serialization> (CId.Serialization);
					var x = board.GetGridX (i);
					var y = board.GetGridY (i);

					foreach (var info in serialization.data) {
						var text = info.Value;
						var layerId = info.Key;
						var layer = EnsureLayer (layerId, layerGroup);
						// Replaces the character at column x of row y, so width 3, x 1 and text A
						// turn --- into -A-. Text longer than one character widens the row and
						// shifts later columns.
						var row = layer [y];

						row = row.Remove (x, 1);
						row = row.Insert (x, text);
						layer[y] = row;
					}
				}

				var text_layerType = layerType.ToString().ToLower();
				layouts [text_layerType] = layerGroup;
			}
		}

		/// <summary>
		/// Creates a grid of height rows, each of width dashes, the first time a layer name appears
		/// in the group.
		/// </summary>
		IList<string> EnsureLayer(string layerId, Dictionary<string, IList<string>> layerGroup)
		{
			if(!layerGroup.ContainsKey(layerId)) {
				var rows = new List<string>();
				for (int i = 0; i < board.height; i++) {
					rows.Add(CreateRow(board.width));
				}
				layerGroup [layerId] = rows;
			}

			return layerGroup [layerId];
		}

		string CreateRow(int width)
		{
			var row = string.Empty;
			for (int i = 0; i < width; i++) {
				row += "-";
			}
			return row;
		}
		
	}
}
