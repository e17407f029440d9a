/*
 * Holds static default level data: scalar settings by name, and three layers (fields, items,
 * covers), each mapping names to matrices all built with arguments 7, 11 and '-'. Only the
 * references are readonly, so changes to these dictionaries are seen by every user.
 */
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class LevelDefault
	{
		/// <summary>
		/// Entries are stored as object, so readers must cast per key to int, bool or string;
		/// bossName holds the string "0", not a number.
		/// </summary>
		public static readonly Dictionary<string, object> Values = new Dictionary<string, object> {
			{ "maxMoves", 0},
			{ "energy", 0 },
			{ "superMergingEnabled", true },
			{ "bossName", "0" },
			{ "acsMin", 0 },
			{ "acsMax", 0 },
		};
			 
		/// <summary>
		/// Only items and covers have a connections matrix, and covers has no colors matrix.
		/// </summary>
		public static readonly Dictionary<string, Dictionary<string, LevelMatrix>> Layers = new Dictionary
			<
				string,
				Dictionary<string, LevelMatrix>
			>
		{
			{
				"fields", new Dictionary<string, LevelMatrix>
				{
					{ "types", new LevelMatrix (7, 11, '-') },
					{ "hitpoints", new LevelMatrix (7, 11, '-') },
					{ "options", new LevelMatrix (7, 11, '-') },
					{ "colors", new LevelMatrix (7, 11, '-') },
				}
			},
			{
				"items", new Dictionary<string, LevelMatrix>
				{
					{ "types", new LevelMatrix (7, 11, '-') },
					{ "hitpoints", new LevelMatrix (7, 11, '-') },
					{ "colors", new LevelMatrix (7, 11, '-') },
					{ "options", new LevelMatrix (7, 11, '-') },
					{ "connections", new LevelMatrix (7, 11, '-') },
				}
			},
			{
				"covers", new Dictionary<string, LevelMatrix>
				{
					{ "types", new LevelMatrix (7, 11, '-') },
					{ "hitpoints", new LevelMatrix (7, 11, '-') },
					{ "options", new LevelMatrix (7, 11, '-') },
					{ "connections", new LevelMatrix (7, 11, '-') },
				}
			}
		};
	}
}
