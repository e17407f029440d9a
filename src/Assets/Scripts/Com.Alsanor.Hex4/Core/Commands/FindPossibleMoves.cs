/*
 * Finds swaps that would produce combos and reduces them to distinct hints. The FindPossibleMoves
 * command only forwards its injected lists and flag to the helper. The helper tries each swappable
 * position against its swappable neighbours: it trial-swaps on the board, asks findCombos what
 * would match, then swaps back. Always-swappable items are recorded as two-item combos without a
 * trial. FilterUniquePossibleMoves then maps each move to the positions its pieces occupy before
 * the swap and keeps one move per distinct set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entitas;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
	
	public class FindPossibleMoves : Command
	{
		[Inject]
		public IList<PossibleMove> possibleMoves {get;set;}	/* out */

		[Inject]
		public IList<int> indices {get;set;}	/* in, optional */
		
		[Inject]
		public bool quitEarly {get;set;}	/* in, optional */
		
		[Inject]
		public IFindPossibleMovesHelper findPossibleMoves {get;set;}	/* in, optional */

		public override void Execute()
		{
			findPossibleMoves.Execute(possibleMoves, indices, quitEarly);
		}
	}
	
	public class FindPossibleMovesHelper : IFindPossibleMovesHelper
	{
		/// <summary>
		/// Scratch list reused for each trial swap's two indices passed to findCombos.
		/// </summary>
		readonly IList<int> _indices = new List<int>();
		
		[Inject]
		public IBoard board {get;set;}
	
		[Inject]
		public IFindCombosHelper findCombos {get;set;}
	
		[Inject]
		public IItemHelper itemHelper {get;set;}
		
		public void Execute(IList<PossibleMove> possibleMoves, IList<int> indices, bool quitEarly, bool checkAlwaysSwappable = true)
		{
			_indices.Clear();
			
			for (int i = 0; i < indices.Count; i++)
			{
				int index = indices[i];

				if (!itemHelper.IsSwappable(index))	
				{
					continue;
				}

				Entity itemA = board.GetItemAt(LayerId.Items, index);
			
				IList<int> neighborIndices = board.GetNeighborIndices(index);
				bool shouldIgnoreColor = itemA.HasComponent(CId.AlwaysSwappable);
				
				for (int j = 0; j < neighborIndices.Count; j++)
				{
					int neighborId = neighborIndices[j];
					// For ordinary items only the higher-indexed neighbour is tried, so each pair
					// is tested once from its lower index; an AlwaysSwappable item pairs with
					// every neighbour.
					bool neighborIsLesser = neighborId <= index;
					
					if ((!shouldIgnoreColor && neighborIsLesser) || !itemHelper.IsSwappable(neighborId))
					{
						continue;
					}

					Entity itemB = board.GetItemAt(LayerId.Items, neighborId);

					// With checkAlwaysSwappable false, an AlwaysSwappable item falls through to
					// the trial swap below, now for lower neighbours too.
					if (checkAlwaysSwappable && shouldIgnoreColor)
					{
						Combo combo = new Combo();
						combo.items.Add(index);
						combo.items.Add(neighborId);
						PossibleMove move = new PossibleMove();
						move.resultingCombos.Add(combo);
						move.move.origin = index;
						move.move.target = neighborId;
						possibleMoves.Add(move);
					}
					else if (!HaveSameColor(itemA, itemB))
					{
						// Swapping two same-coloured items changes nothing, so such pairs are
						// skipped; this trial swap is undone right after findCombos.
						board.SwapItems(LayerId.Items, index, neighborId);
					
						_indices.Clear();
						_indices.Add(index);
						_indices.Add(neighborId);
					
						List<Combo> combos = new List<Combo>();
						findCombos.Execute(combos, _indices, quitEarly);
					
						board.SwapItems(LayerId.Items, neighborId, index);
						
						if (combos.Count > 0)
						{
							PossibleMove move = new PossibleMove();
							move.resultingCombos = combos;
							move.move.origin = index;
							move.move.target = neighborId;
							possibleMoves.Add(move);
						}
					}

					// With quitEarly, the first recorded move ends the whole search.
					if (quitEarly && possibleMoves.Count > 0)
					{
						return;
					}
				}
			}
		}

		/// <summary>
		/// Keeps the first move of each group whose premove lists hold the same indices with the
		/// same counts; later equal ones are dropped, comparing every pair of moves.
		/// </summary>
		public List<PossibleMove> FilterUniquePossibleMoves(List<PossibleMove> possibleMoves)
		{
			List<PossibleMove> filteredPossibleMoves = new List<PossibleMove>();
			List<List<int>> premoveIndices = new List<List<int>>();

			foreach (PossibleMove possibleMove in possibleMoves)
			{
				List<int> indicesList = GetPremoveIndicies(possibleMove);
				premoveIndices.Add(indicesList);
			}

			List<int> foundPreMoveIndex = new List<int>();
			for (int i = 0, c = premoveIndices.Count; i < c; i++)
			{
				if (foundPreMoveIndex.Contains(i))
				{
					continue;
				}
				
				filteredPossibleMoves.Add(possibleMoves[i]);

				List<int> premoveIndex = premoveIndices[i];
				for (int j = 0; j < c; j++)
				{
					List<int> nextPremoveIndex = premoveIndices[j];
					if (ScrambledEquals(premoveIndex, nextPremoveIndex))
					{
						foundPreMoveIndex.Add(j);
					}
				}
			}

			return filteredPossibleMoves;
		}

		bool HaveSameColor(Entity itemA, Entity itemB)
		{
			bool haveSameColor = false;
			if (itemA.HasComponent(CId.ItemColor))
			{
				ItemColor colorA = itemA.GetComponent<ItemColor>(CId.ItemColor);
				if (itemB.HasComponent(CId.ItemColor))
				{
					ItemColor colorB = itemB.GetComponent<ItemColor>(CId.ItemColor);
					haveSameColor = colorA.id == colorB.id;
				}
			}
			return haveSameColor;
		}

		/// <summary>
		/// Maps each combo position back to where its piece was before the swap. E.g. with origin
		/// 5, target 6 and combo {6,7,8}, the piece at 6 came from 5, giving {5,7,8}. A two-item
		/// combo contributes only the origin.
		/// </summary>
		List<int> GetPremoveIndicies(PossibleMove possibleMove)
		{
			var premoveIndicies = new List<int>();
			int swappableGemCombosCount = 0;
			foreach (var combo in possibleMove.resultingCombos)
			{
				if (combo.items.Count == 2)
				{
					premoveIndicies.Add(possibleMove.move.origin);
					swappableGemCombosCount++;
				}
				else
				{
					foreach (var itemIndex in combo.items)
					{
						if (possibleMove.move.origin == itemIndex)
						{
							premoveIndicies.Add(possibleMove.move.target);
						}
						else if (possibleMove.move.target == itemIndex)
						{
							premoveIndicies.Add(possibleMove.move.origin);
						} 
						else
						{
							premoveIndicies.Add(itemIndex); 
						}
					}
				}
			}
			
			//if we found an item that could be swapped with multiple matching items,
			//we dont want to add matching items to premove indicies
			//because a hint would always prioritise matching items then... and this only makes sense for single combos
			if (swappableGemCombosCount != possibleMove.resultingCombos.Count)
			{
				AddAdjecentGemsWithSameColor(premoveIndicies);
			}

			return premoveIndicies;
		}

		/// <summary>
		/// Depth-first spread from every listed position, adding each neighbour whose colour
		/// matches the current position's item until the same-coloured regions are complete; the
		/// Contains check stops revisits. It reads the current, unswapped board.
		/// </summary>
		void AddAdjecentGemsWithSameColor(List<int> premoveIndicies)
		{
			var stack = new Stack<int>(premoveIndicies);
			
			while (stack.Count > 0)
			{
				int currentIndex = stack.Pop();
				Entity currentItem = board.GetItemAt(LayerId.Items, currentIndex);
				ColorId currentColor = currentItem.GetComponent<ItemColor>(CId.ItemColor).id;
				foreach (var neighborIndex in board.GetNeighborIndices(currentIndex))
				{
					Entity neighborItem = board.GetItemAt(LayerId.Items, neighborIndex);
					if (neighborItem.HasComponent(CId.ItemColor) &&
					    currentColor == neighborItem.GetComponent<ItemColor>(CId.ItemColor).id &&
					    !premoveIndicies.Contains(neighborIndex))
					{
						premoveIndicies.Add(neighborIndex);
						stack.Push(neighborIndex);
					}
				}
			}
		}

		/// <summary>
		/// Multiset equality by counting: [1,2,2] and [2,1,2] match, while [1,2] against [1,2,2]
		/// leaves a count of -1 and fails.
		/// </summary>
		public static bool ScrambledEquals<T>(IEnumerable<T> list1, IEnumerable<T> list2)
		{
			var cnt = new Dictionary<T, int>();
			foreach (T s in list1)
			{
				if (cnt.ContainsKey(s))
				{
					cnt[s]++;
				}
				else
				{
					cnt.Add(s, 1);
				}
			}
			foreach (T s in list2)
			{
				if (cnt.ContainsKey(s))
				{
					cnt[s]--;
				}
				else
				{
					return false;
				}
			}

			foreach (int c in cnt.Values)
			{
				if (c != 0)
					return false;
			}
			return true;
		}
	}
}
