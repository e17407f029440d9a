/*
 * Groups connected cells of equal color on the items layer into combos. Execute flood-fills from
 * each requested index using a stack. One visit array is shared across all starting cells, so no
 * cell lands in two groups. A group becomes a Combo only when it reaches round.comboMinLength
 * cells.
 */
using System.Collections.Generic;
using Entitas;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4 {
	public class FindCombosHelper : IFindCombosHelper {

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public IRound round { get; set; }

		[Inject]
		public IItemHelper itemHelper { get; set; }

		private IList<int> _potentialCombo = new List<int>();
		private Stack<int> _matchingNeighbors = new Stack<int>();

		[PostConstruct]
		public void Reset() {
			_potentialCombo.Clear();
			_matchingNeighbors.Clear();
		}

		public void Execute (IList<Combo> combos, IList<int> indices, bool quitEarly) {
			// Sized to allIndices, so every index passed in or returned as a neighbor must be
			// below that count.
			bool[] visit = new bool[board.allIndices.Count];
			for (int i=0; i < indices.Count; ++i) {	
				int ind = indices[i];
				if (visit[ind]) continue;
				var item = board.GetItemAt( LayerId.Items, ind );
				// Cells without color, or under a constraining cover, are marked visited so they
				// are never examined again.
				if (!IsMatchable(item, ind)) {
					visit[ind] = true;
					continue;
				}
				_potentialCombo.Clear();
				_matchingNeighbors.Clear();

				var ci = item.GetComponent<ItemColor>( CId.ItemColor );
				var color = ci.id;

				_matchingNeighbors.Push(ind);
				while(_matchingNeighbors.Count > 0) {
					var idx = _matchingNeighbors.Pop();
					if (visit[idx]) continue;
					visit[idx] = true;
					_potentialCombo.Add(idx);
					var neighbors = board.GetNeighborIndices(idx);
					for (int j=0; j < neighbors.Count; ++j) {
						var neighInd = neighbors[j];
						if (visit[neighInd]) continue;
						var neighItem = board.GetItemAt( LayerId.Items, neighInd );
						if (!IsMatchable(neighItem, neighInd)) {
							visit[neighInd] = true;
							continue;
						}
						var ni = neighItem.GetComponent<ItemColor>( CId.ItemColor );

						// Matchable neighbors of another color stay unvisited, so they can start
						// their own group later.
						if (ni.id == color) {
							_matchingNeighbors.Push(neighInd);
						}
					}
				}
				// For example, with comboMinLength 3, three connected cells of one color form a
				// combo and two do not. quitEarly stops after the first combo.
				if( _potentialCombo.Count >= round.comboMinLength ) {
					var c = new Combo(_potentialCombo);
					combos.Add(c);
					if (quitEarly) return;
				}
			}
		}
		
		private bool IsMatchable(Entity item, int index) {
			return item.HasComponent(CId.ItemColor) && !itemHelper.IsCoverConstrain(index);
		}
	}
}
