using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	/// <summary>
	/// One layer setting of a level's board (types, hitpoints, options, colors, connections): a char for each
	/// cell, x the column and y the row. The level JSON holds it as its rows, one string a row.
	/// </summary>
	public class LevelMatrix
	{
		private readonly char[,] _cells;

		public LevelMatrix(int width, int height, char fill)
		{
			_cells = new char[width, height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					_cells[x, y] = fill;
				}
			}
		}

		/// <summary>From the rows of the level JSON; a short row is filled up with fill.</summary>
		public LevelMatrix(IList<string> rows, char fill)
			: this(Widest(rows), rows.Count, fill)
		{
			for (int y = 0; y < rows.Count; y++)
			{
				string row = rows[y] ?? string.Empty;
				for (int x = 0; x < row.Length; x++)
				{
					_cells[x, y] = row[x];
				}
			}
		}

		public int width
		{
			get { return _cells.GetLength(0); }
		}

		public int height
		{
			get { return _cells.GetLength(1); }
		}

		public bool Contains(int x, int y)
		{
			return x >= 0 && y >= 0 && x < width && y < height;
		}

		public char Get(int x, int y)
		{
			return _cells[x, y];
		}

		public void Set(int x, int y, char value)
		{
			_cells[x, y] = value;
		}

		public int GetCountOf(char value)
		{
			int count = 0;
			foreach (char cell in _cells)
			{
				if (cell == value)
				{
					count++;
				}
			}
			return count;
		}

		public List<string> GetRows()
		{
			List<string> rows = new List<string>();
			char[] row = new char[width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					row[x] = _cells[x, y];
				}
				rows.Add(new string(row));
			}
			return rows;
		}

		private static int Widest(IList<string> rows)
		{
			int widest = 0;
			foreach (string row in rows)
			{
				widest = Math.Max(widest, row == null ? 0 : row.Length);
			}
			return widest;
		}
	}
}
