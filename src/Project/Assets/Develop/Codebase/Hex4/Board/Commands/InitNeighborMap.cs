/*
 * Precomputes hex neighbor lookups for every cell and stores them on the board: a
 * direction-to-neighbor map, a neighbor-to-direction map and a neighbor list. Cells are visited
 * with y outer and x inner, and each adds exactly one entry to all three lists, so entry k belongs
 * to the k-th cell in that order. Offsets depend on whether the column is even or odd, and a
 * neighbor is kept only if it stays in range, does not cross the left or right edge and is
 * visible.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace Alsanor.Hex4
{
    public class InitNeighborMap : Command
    {
        [Inject]
        public IBoard board { get; set; }

        public override void Execute()
        {
            var xMax = board.width;
            var yMax = board.height;
            var size = board.count;

            //  Direction => RelativeNeighborIndex
            //
            //            1  4
            //           0  *  5
            //            2  3
            //
            //  EvenColumnMap
            //  -width, 1, 1+width, width, width-1, -1
            //
            //  OddColumnMap
            //  -width, -width+1, 1, width, -1, -width-1

            var evenColumnMap = new[]
            {
                -xMax, +1, +xMax + 1, +xMax,xMax - 1, -1
            };
            // Offsets for directions 0 to 5 in odd columns; with width 5, direction 5 of cell 12
            // is 12 - 5 - 1 = 6.
            var oddColumnMap = new[]
            {
                -xMax, -xMax + 1, +1, +xMax, -1, -xMax - 1
            };

            var relativeNeighborMaps = new List<IDictionary<int, int>>();
            var neighborRelativeMaps = new List<IDictionary<int, int>>();
            var neighborsIndicesMap = new List<IList<int>>();

            for (var y = 0; y < yMax; y++)
            {
                for (var x = 0; x < xMax; x++)
                {
                    var cellRelative = new Dictionary<int, int>();
                    relativeNeighborMaps.Add(cellRelative);
                    var relativeCell = new Dictionary<int, int>();
                    neighborRelativeMaps.Add(relativeCell);
                    var cellIndex = board.GetIndex(x, y);

                    var indices = new List<int>();

                    // Invisible cells still get empty maps and an empty list, so list positions
                    // stay aligned with the visit order.
                    if (board.IsInvisible(cellIndex))
                    {
                        neighborsIndicesMap.Add(indices);
                        continue;
                    }

                    var isEven = ((x%2) == 0);

                    var directionMap = isEven ? evenColumnMap : oddColumnMap;

                    for (var i = 0; i < 6; i++)
                    {
                        // The ±1 part of an offset would otherwise carry a cell in the first or
                        // last column over to the opposite edge; top and bottom are handled by the
                        // range check below.
                        var isOut = IsOutOfSideBounds(x, i);
                        if (isOut)
                        {
                            continue;
                        }

                        var otherIndex = cellIndex + directionMap[i];

                        var isInside = otherIndex >= 0 && otherIndex < size;
                        var isVisible = isInside && !board.IsInvisible(otherIndex);

                        var isValid = isInside && isVisible;
                        if (!isValid)
                        {
                            continue;
                        }

                        cellRelative[i] = otherIndex;
                        relativeCell[otherIndex] = i;
                        indices.Add(otherIndex);
                    }
                    neighborsIndicesMap.Add(indices);
                }
            }

            board.directionNeighborMap = relativeNeighborMaps;
            board.neighborDirectionMap = neighborRelativeMaps;
            board.neighborsIndices = neighborsIndicesMap;
        }

        private bool IsOutOfSideBounds(int x, int dir)
        {
            // In both column maps, directions 4 and 5 step left and 1 and 2 step right, so only
            // these are blocked at x = 0 and x = width - 1.
            var isLeft = dir >= 4 && (x == 0);
            var isRight = (dir == 1 || dir == 2) && (x == board.width - 1);

            var isOut = isLeft || isRight;
            return isOut;
        }
    }
}
