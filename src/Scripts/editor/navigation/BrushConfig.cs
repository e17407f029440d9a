/*
 * Holds the level editor's fixed palette of brushes and the selection state used to pick one brush
 * from it. Brushes are grouped into categories, each with a name, a KeyCode, a sprite id, an
 * optional start index and an array of BrushData entries. Each entry names a layer (Fields, Covers
 * or Items), a type id and optional hitpoints, color and options characters. Callers choose a
 * category with categoryIndex and an entry within it with brushIndex, and currentBrush resolves
 * that pair through brushCategory into one BrushData. GetCategoryKeys lists the categories' keys
 * in table order, so a key's position maps back to a category index.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Keeps its state in memory only: the brush table is built by a field initializer for each
	/// instance, and the other members are auto-properties with no validation. Keeping
	/// categoryIndex, brushIndex and selectedIndex consistent with each other is therefore up to
	/// the code that sets them.
	/// </summary>
	public class LevelEditor : ILevelEditor
	{
		/// <summary>
		/// Shared Items entry with type id "*" and color '?'. The gems category uses the same type
		/// id for its six colored entries, '0' to '5'. This entry is slot 0 of blocker/window,
		/// supergems, layered, Ican, dirt, addmoves, droppings, virals, boss, treasure_box,
		/// climber, wheel, Stone, StoneBomb, cannongem, cleaner, rotate_cleaner and question, and
		/// slot 1 of gems and keys. Every one of those arrays references this one static field, so
		/// changing its initializer changes all of those slots at once.
		/// </summary>
		static readonly BrushData randomColor = new BrushData {
			layerId = LayerId.Items,
			typeId = "*",
			spriteId = "random_color",
			color = '?'
		};

		/// <summary>
		/// Shared Fields entry with type id "O"; "hex_" + 0 concatenates to the sprite id "hex_0".
		/// It is slot 0 of background, switcher, creators, enter_exit, every line_start_N category,
		/// pipe_part and line_end. In each of those categories, slot 0 is this same Fields type and
		/// the later slots hold the category's own Fields type ids.
		/// </summary>
		static readonly BrushData normalField = new BrushData{ 
			layerId = LayerId.Fields,
			typeId = "O",
			spriteId = "hex_" + 0,
			hitpoints = '-'
		};

		/// <summary>
		/// Shared Covers entry with type id "-" and sprite "hex_0", the Covers counterpart of
		/// normalField. It opens converter, the six locks_ categories, caged, both spider_caged
		/// categories, tape and magnets. The portals category builds an entry with the same field
		/// values inline instead of referencing this one, so edits here do not reach portals.
		/// </summary>
		static readonly BrushData normalCover = new BrushData{ 
			layerId = LayerId.Covers,
			typeId = "-",
			spriteId = "hex_" + 0,
			hitpoints = '-'
		};

		/// <summary>
		/// Ordered brush table: a category's position in this list is its categoryIndex, and an
		/// entry's position in its types array is its brushIndex. Inserting, removing or reordering
		/// entries therefore shifts every index held elsewhere. Numbered sprite ids are built by
		/// string concatenation, so "creator_" + 2 gives "creator_2". The locks_ categories keep
		/// one spriteId per color and put the numbered variant in editor_spriteId: locks_blue runs
		/// "lock_blue1" to "lock_blue5" with hitpoints '1' to '5'. Their options digit follows the
		/// gems color order: lightblue '0', pink '1', yellow '2', red '3', blue '4', green '5'.
		/// </summary>
		readonly IList<BrushCategory> _brushCategories = new List<BrushCategory> {
			new BrushCategory{ name = "blocker/window", key = KeyCode.W, spriteId = "blocker", startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "+", spriteId = "blocker", hitpoints = '-' },
					new BrushData { layerId = LayerId.Items, typeId = "-", spriteId = "window", hitpoints = '-' },
					new BrushData { layerId = LayerId.Fields, typeId = "A", spriteId = "spawner", hitpoints = '-' },

					new BrushData { layerId = LayerId.Items, typeId = "G", spriteId = "glue", hitpoints = '-' },
					new BrushData { layerId = LayerId.Items, typeId = "o", spriteId = "empty", hitpoints = '-' }
				}
			},
			new BrushCategory{ name = "background", key = KeyCode.B, spriteId = "hex_" + 1,  startIndex=1,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "X", spriteId = "hex_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "switcher", key = KeyCode.B, spriteId = "switcher_lightblue",  startIndex=1,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "H", spriteId = "switcher_lightblue", options = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "H", spriteId = "switcher_pink", options = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "H", spriteId = "switcher_yellow", options = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "H", spriteId = "switcher_red", options = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "H", spriteId = "switcher_blue", options = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "H", spriteId = "switcher_green", options = '5' }
				}
			},
			new BrushCategory{ name = "converter", key = KeyCode.B, spriteId = "converter_bullet",  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_bullet", hitpoints = '-', options = 'a'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_bomb", hitpoints = '-', options = 'b'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_rainbow", hitpoints = '-', options = 'c'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_ranbomb", hitpoints = '-', options = 'd'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "editor_converter_ice1", hitpoints = '1', options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "editor_converter_ice2", hitpoints = '2', options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "editor_converter_ice3", hitpoints = '3', options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "editor_converter_ice4", hitpoints = '4', options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "editor_converter_ice5", hitpoints = '5', options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_ice5", hitpoints = '5', options = 'i'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_gem", hitpoints = '-', options = 'f'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_cannon", hitpoints = '-', options = 'g'},
					new BrushData { layerId = LayerId.Covers, typeId = "V", spriteId = "converter_question", hitpoints = '-', options = 'h'}
				}
			},
			new BrushCategory{ name = "creators", key = KeyCode.R, spriteId = "creator_" + 1,  startIndex=1,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "C", spriteId = "creator_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "C", spriteId = "creator_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "C", spriteId = "creator_" + 3, hitpoints = '3' }
				}
			},
			new BrushCategory{ name = "enter_exit", key = KeyCode.E, spriteId = "exit",  startIndex=1,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "E", spriteId = "exit", hitpoints = '-' },
					new BrushData { layerId = LayerId.Fields, typeId = "N", spriteId = "hex_entrance", hitpoints = '-' },
					new BrushData { layerId = LayerId.Fields, typeId = "Q", spriteId = "treasure_box_1", hitpoints = 'c' },
					new BrushData { layerId = LayerId.Fields, typeId = "Q", spriteId = "treasure_box_2", hitpoints = 'd' },
					new BrushData { layerId = LayerId.Fields, typeId = "Q", spriteId = "treasure_box_3", hitpoints = 'e' }
				}
			},
			new BrushCategory{ name = "gems", key = KeyCode.A, spriteId = "random_color",  startIndex=0,
				types = new BrushData[] {
					new BrushData { layerId = LayerId.Items, typeId = "o", spriteId = "hex_" + 0, hitpoints = '-' },
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "*", spriteId = "lightblue", color = '0' },
					new BrushData { layerId = LayerId.Items, typeId = "*", spriteId = "pink", color = '1' },
					new BrushData { layerId = LayerId.Items, typeId = "*", spriteId = "yellow", color = '2' },
					new BrushData { layerId = LayerId.Items, typeId = "*", spriteId = "red", color = '3' },
					new BrushData { layerId = LayerId.Items, typeId = "*", spriteId = "blue", color = '4' },
					new BrushData { layerId = LayerId.Items, typeId = "*", spriteId = "green", color = '5' }
				}
			},
			new BrushCategory{ name = "keys", key = KeyCode.A, spriteId = "key_lightblue",  startIndex=0,
				types = new BrushData[] {
					new BrushData { layerId = LayerId.Items, typeId = "o", spriteId = "hex_" + 0, hitpoints = '-' },
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "y", spriteId = "key_lightblue", color = '0' },
					new BrushData { layerId = LayerId.Items, typeId = "y", spriteId = "key_pink", color = '1' },
					new BrushData { layerId = LayerId.Items, typeId = "y", spriteId = "key_yellow", color = '2' },
					new BrushData { layerId = LayerId.Items, typeId = "y", spriteId = "key_red", color = '3' },
					new BrushData { layerId = LayerId.Items, typeId = "y", spriteId = "key_blue", color = '4' },
					new BrushData { layerId = LayerId.Items, typeId = "y", spriteId = "key_green", color = '5' }
				}
			},
			new BrushCategory{ name = "locks_green", key = KeyCode.F, spriteId = "lock_green"+1,  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_green"+1, spriteId = "lock_green", hitpoints = '1', options = '5' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_green"+2, spriteId = "lock_green", hitpoints = '2', options = '5' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_green"+3, spriteId = "lock_green", hitpoints = '3', options = '5' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_green"+4, spriteId = "lock_green", hitpoints = '4', options = '5' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_green"+5, spriteId = "lock_green", hitpoints = '5', options = '5' }
				}
			},
			new BrushCategory{ name = "locks_blue", key = KeyCode.F, spriteId = "lock_blue"+1,  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_blue"+1, spriteId = "lock_blue", hitpoints = '1', options = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_blue"+2, spriteId = "lock_blue", hitpoints = '2', options = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_blue"+3, spriteId = "lock_blue", hitpoints = '3', options = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_blue"+4, spriteId = "lock_blue", hitpoints = '4', options = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "y", editor_spriteId = "lock_blue"+5, spriteId = "lock_blue", hitpoints = '5', options = '4' }
				}
			},
			new BrushCategory{ name = "locks_red", key = KeyCode.F, spriteId = "lock_red"+1,  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_red"+1, spriteId = "lock_red", hitpoints = '1', options = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_red"+2, spriteId = "lock_red", hitpoints = '2', options = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_red"+3, spriteId = "lock_red", hitpoints = '3', options = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_red"+4, spriteId = "lock_red", hitpoints = '4', options = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_red"+5, spriteId = "lock_red", hitpoints = '5', options = '3' }
				}
			},
			new BrushCategory{ name = "locks_yellow", key = KeyCode.F, spriteId = "lock_yellow"+1,  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_yellow"+1, spriteId = "lock_yellow", hitpoints = '1', options = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_yellow"+2, spriteId = "lock_yellow", hitpoints = '2', options = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_yellow"+3, spriteId = "lock_yellow", hitpoints = '3', options = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_yellow"+4, spriteId = "lock_yellow", hitpoints = '4', options = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_yellow"+5, spriteId = "lock_yellow", hitpoints = '5', options = '2' }
				}
			},
			new BrushCategory{ name = "locks_pink", key = KeyCode.F, spriteId = "lock_pink"+1,  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_pink"+1, spriteId = "lock_pink", hitpoints = '1', options = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_pink"+2, spriteId = "lock_pink", hitpoints = '2', options = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_pink"+3, spriteId = "lock_pink", hitpoints = '3', options = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_pink"+4, spriteId = "lock_pink", hitpoints = '4', options = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_pink"+5, spriteId = "lock_pink", hitpoints = '5', options = '1' }
				}
			},
			new BrushCategory{ name = "locks_lightblue", key = KeyCode.F, spriteId = "lock_lightblue"+1,  startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_lightblue"+1, spriteId = "lock_lightblue", hitpoints = '1', options = '0' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_lightblue"+2, spriteId = "lock_lightblue", hitpoints = '2', options = '0' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_lightblue"+3, spriteId = "lock_lightblue", hitpoints = '3', options = '0' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_lightblue"+4, spriteId = "lock_lightblue", hitpoints = '4', options = '0' },
					new BrushData { layerId = LayerId.Covers, typeId = "y",editor_spriteId = "lock_lightblue"+5, spriteId = "lock_lightblue", hitpoints = '5', options = '0' }
				}
			},
			new BrushCategory{ name = "supergems", key = KeyCode.S, spriteId = "bomb",  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "b", spriteId = "bomb" },
					new BrushData { layerId = LayerId.Items, typeId = "s", spriteId = "bullet" },
					new BrushData { layerId = LayerId.Items, typeId = "r", spriteId = "rainbow" },
					new BrushData { layerId = LayerId.Items, typeId = "B", spriteId = "doublebomb" },
					new BrushData { layerId = LayerId.Items, typeId = "S", spriteId = "bulletstar" },
					new BrushData { layerId = LayerId.Items, typeId = "R", spriteId = "doublerainbow" },
					new BrushData { layerId = LayerId.Items, typeId = "Z", spriteId = "bulletbomb" },
					new BrushData { layerId = LayerId.Items, typeId = "Y", spriteId = "rainbomb" },
					new BrushData { layerId = LayerId.Items, typeId = "X", spriteId = "rainbullet" }
				}
			},
			new BrushCategory{ name = "layered", key = KeyCode.F, spriteId = "layer_"+1,  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Items, typeId = "=", spriteId = "layer_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "Ican", key = KeyCode.I, spriteId =  "ican_" + 1,  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "i", spriteId = "ican_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Items, typeId = "i", spriteId = "ican_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Items, typeId = "i", spriteId = "ican_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Items, typeId = "i", spriteId = "ican_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Items, typeId = "i", spriteId = "ican_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "dirt", key = KeyCode.D, spriteId = "dirt_" + 1,  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Items, typeId = "d", spriteId = "dirt_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "addmoves", key = KeyCode.H, spriteId = "addmoves_" + 1, startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "H", spriteId = "addmoves_" + 1, options = '1'},
					new BrushData { layerId = LayerId.Items, typeId = "H", spriteId = "addmoves_" + 2, options = '2'},
					new BrushData { layerId = LayerId.Items, typeId = "H", spriteId = "addmoves_" + 3, options = '3'},
					new BrushData { layerId = LayerId.Items, typeId = "H", spriteId = "addmoves_" + 5, options = '5'}
				}
			},
			new BrushCategory{ name = "droppings", key = KeyCode.X, spriteId = "diamond1", startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "!", spriteId = "diamond1", hitpoints = '-' },
					new BrushData { layerId = LayerId.Items, typeId = "|", spriteId = "diamond2", hitpoints = '-' },
					new BrushData { layerId = LayerId.Items, typeId = ":", spriteId = "diamond3", hitpoints = '-' },
					new BrushData { layerId = LayerId.Items, typeId = "M", spriteId = "event_currency", hitpoints = '-' },
					new BrushData { layerId = LayerId.Items, typeId = "t", spriteId = "treasure_box_1", hitpoints = 'c' },
					new BrushData { layerId = LayerId.Items, typeId = "p", spriteId = "treasure_box_2", hitpoints = 'd' },
					new BrushData { layerId = LayerId.Items, typeId = "q", spriteId = "treasure_box_3", hitpoints = 'e' }
				}
			},
			new BrushCategory{ name = "virals", key = KeyCode.V, spriteId = "chocolate",  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "V", spriteId = "chocolate", hitpoints = '1' },
					new BrushData { layerId = LayerId.Items, typeId = "W", spriteId = "chocolate_machine", hitpoints = '-' }
				}
			},
			new BrushCategory{ name = "boss", key = KeyCode.O, spriteId = "boss",  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "$", spriteId = "boss", hitpoints = '9' }
				}
			},
			new BrushCategory{ name = "treasure_box", key = KeyCode.O, spriteId = "boss",  startIndex=1,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "￥", spriteId = "boss", hitpoints = '0' }
				}
			},
			new BrushCategory{ name = "caged", key = KeyCode.C, spriteId = "caged_" + 1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "#", spriteId = "caged_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "spider_caged", key = KeyCode.C, spriteId = "spider_caged_" + 1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "Z", spriteId = "spider_caged_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "Z", spriteId = "spider_caged_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "Z", spriteId = "spider_caged_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "Z", spriteId = "spider_caged_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "Z", spriteId = "spider_caged_" + 5, hitpoints = '5' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "spider_caged", key = KeyCode.C, spriteId = "spider_caged_" + 1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "z", spriteId = "spider_caged_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "tape", key = KeyCode.T, spriteId = "tape_" + 1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "J", spriteId = "tape_" + 1, hitpoints = '1' },
					new BrushData { layerId = LayerId.Covers, typeId = "J", spriteId = "tape_" + 2, hitpoints = '2' },
					new BrushData { layerId = LayerId.Covers, typeId = "J", spriteId = "tape_" + 3, hitpoints = '3' },
					new BrushData { layerId = LayerId.Covers, typeId = "J", spriteId = "tape_" + 4, hitpoints = '4' },
					new BrushData { layerId = LayerId.Covers, typeId = "J", spriteId = "tape_" + 5, hitpoints = '5' }
				}
			},
			new BrushCategory{ name = "magnets", key = KeyCode.M, spriteId = "magnet", startIndex=1,
				types = new BrushData[] {
					normalCover,
					new BrushData { layerId = LayerId.Covers, typeId = "M", spriteId = "magnet", hitpoints = '1' }
				}
			},
			new BrushCategory{ name = "portals", key = KeyCode.P, spriteId = "portal_entrance_a",
				types = new BrushData[] {
					new BrushData { layerId = LayerId.Covers, typeId = "-", spriteId = "hex_" + 0, hitpoints = '-' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_a", options = 'a' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_a", options = 'a' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_b", options = 'b' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_b", options = 'b' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_c", options = 'c' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_c", options = 'c' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_d", options = 'd' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_d", options = 'd' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_e", options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_e", options = 'e' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_f", options = 'f' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_f", options = 'f' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_g", options = 'g' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_g", options = 'g' },
					new BrushData { layerId = LayerId.Covers, typeId = "p", spriteId = "portal_entrance_h", options = 'h' },
					new BrushData { layerId = LayerId.Covers, typeId = "P", spriteId = "portal_exit_h", options = 'h' }
				}
			},
			new BrushCategory{ name = "climber", key = KeyCode.K, spriteId = "Climber_Random",  startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Random", color = '?' },
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_LightBlue", color = '0'},
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Pink", color = '1' },
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Yellow", color = '2'},
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Red", color = '3'},
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Blue", color = '4'},
					new BrushData{ layerId = LayerId.Items, typeId = "c", spriteId = "Climber_Green",  color = '5'},
					new BrushData{ layerId = LayerId.Covers, typeId = "S",hitpoints = '-', spriteId = "hex_entrance"}
				}
			},
			new BrushCategory{ name = "wheel", key = KeyCode.H, spriteId = "Wheel_6Gem",  startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData{ layerId = LayerId.Items, typeId = "w", spriteId = "Wheel_4Gem", hitpoints = '4' },
					new BrushData{ layerId = LayerId.Items, typeId = "w", spriteId = "Wheel_5Gem", hitpoints = '5' },
					new BrushData{ layerId = LayerId.Items, typeId = "w", spriteId = "Wheel_6Gem", hitpoints = '6' }
				}
			},
			new BrushCategory{ name = "Stone", key = KeyCode.T, spriteId = "stone", startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData{ layerId = LayerId.Items, typeId = "T", spriteId = "stone", options = '0'}
				}
			},
			new BrushCategory{ name = "StoneBomb", key = KeyCode.U, spriteId = "stone_cover_bullet", startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_bullet", options = '0'},
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_bomb", options = '1'},
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_tribullet", options = '2'},
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_double_bomb", options = '3'},
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_rainbow", options = '4'},
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_double_rainbow", options = '5'},
					new BrushData { layerId = LayerId.Items, typeId = "U", spriteId = "stone_cover_starbullet", options = '6'}
				}
			},
			new BrushCategory{ name = "cannongem", key = KeyCode.N, spriteId = "cannon_gem_random", startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_random" ,color = '?',  options = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_lightblue", color = '0', options = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_pink", color = '1', options = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_yellow", color = '2', options = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_red", color = '3', options = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_blue", color = '4', options = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "g", spriteId = "cannon_gem_green",  color = '5', options = '?'}
				}
			},
			new BrushCategory{ name = "cleaner", key = KeyCode.N, spriteId = "fan_"+1, startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "f", spriteId = "fan_"+1,  options = '0'},
					new BrushData { layerId = LayerId.Items, typeId = "f", spriteId = "fan_"+2, options = '1'},
					new BrushData { layerId = LayerId.Items, typeId = "f", spriteId = "fan_"+3, options = '2'},
					new BrushData { layerId = LayerId.Items, typeId = "f", spriteId = "fan_"+4, options = '3'},
					new BrushData { layerId = LayerId.Items, typeId = "f", spriteId = "fan_"+5, options = '4'},
					new BrushData { layerId = LayerId.Items, typeId = "f", spriteId = "fan_"+6, options = '5'}
				}
			},
			new BrushCategory{ name = "rotate_cleaner", key = KeyCode.N, spriteId = "rotate_fan_"+1, startIndex=0,
			                  types = new BrushData[] {
					randomColor,
					new BrushData { layerId = LayerId.Items, typeId = "e", spriteId = "rotate_fan_"+1,  options = '0'},
					new BrushData { layerId = LayerId.Items, typeId = "e", spriteId = "rotate_fan_"+2, options = '1'},
					new BrushData { layerId = LayerId.Items, typeId = "e", spriteId = "rotate_fan_"+3, options = '2'},
					new BrushData { layerId = LayerId.Items, typeId = "e", spriteId = "rotate_fan_"+4, options = '3'},
					new BrushData { layerId = LayerId.Items, typeId = "e", spriteId = "rotate_fan_"+5, options = '4'},
					new BrushData { layerId = LayerId.Items, typeId = "e", spriteId = "rotate_fan_"+6, options = '5'}
				}
			},
			new BrushCategory{ name = "question", key = KeyCode.Q, spriteId = "question_random", startIndex=0,
				types = new BrushData[] {
					randomColor,
					new BrushData{ layerId = LayerId.Items, typeId = "Q", spriteId = "question_random", color = '?'},
					new BrushData { layerId = LayerId.Items, typeId = "Q", spriteId = "question_lightblue", color = '0'},
					new BrushData { layerId = LayerId.Items, typeId = "Q", spriteId = "question_pink", color = '1'},
					new BrushData { layerId = LayerId.Items, typeId = "Q", spriteId = "question_yellow",color = '2'},
					new BrushData { layerId = LayerId.Items, typeId = "Q", spriteId = "question_red", color = '3'},
					new BrushData { layerId = LayerId.Items, typeId = "Q", spriteId = "question_blue", color = '4'},
					new BrushData { layerId = LayerId.Items, typeId = "Q", spriteId = "question_green", color = '5'}
				}
			},
			new BrushCategory{ name = "line_start_0", key = KeyCode.P, spriteId = "pipe_start_" + "0",  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + "1", hitpoints = '1', options = '0', color = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + "2", hitpoints = '1', options = '0', color = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + "3", hitpoints = '1', options = '0', color = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + "4", hitpoints = '1', options = '0', color = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + "5", hitpoints = '1', options = '0', color = '5' }
				}
			},
			new BrushCategory{ name = "line_start_1", key = KeyCode.P, spriteId = "pipe_start_" + 1,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 2, hitpoints = '1', options = '1', color = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 3, hitpoints = '1', options = '1', color = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 4, hitpoints = '1', options = '1', color = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 5, hitpoints = '1', options = '1', color = '5' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 0, hitpoints = '1', options = '1', color = '0' }
				}
			},
			new BrushCategory{ name = "line_start_2", key = KeyCode.P, spriteId = "pipe_start_" + 2,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 3, hitpoints = '1', options = '2', color = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 4, hitpoints = '1', options = '2', color = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 5, hitpoints = '1', options = '2', color = '5' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 0, hitpoints = '1', options = '2', color = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 1, hitpoints = '1', options = '2', color = '1' }
				}
			},
			new BrushCategory{ name = "line_start_3", key = KeyCode.P, spriteId = "pipe_start_" + 3,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 4, hitpoints = '1', options = '3', color = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 5, hitpoints = '1', options = '3', color = '5' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 0, hitpoints = '1', options = '3', color = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 1, hitpoints = '1', options = '3', color = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 2, hitpoints = '1', options = '3', color = '2' }
				}
			},
			new BrushCategory{ name = "line_start_4", key = KeyCode.P, spriteId = "pipe_start_" + 4,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 5, hitpoints = '1', options = '4', color = '5' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 0, hitpoints = '1', options = '4', color = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 1, hitpoints = '1', options = '4', color = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 2, hitpoints = '1', options = '4', color = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 3, hitpoints = '1', options = '4', color = '3' }
				}
			},
			new BrushCategory{ name = "line_start_5", key = KeyCode.P, spriteId = "pipe_start_" + 5,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 0, hitpoints = '1', options = '5', color = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 1, hitpoints = '1', options = '5', color = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 2, hitpoints = '1', options = '5', color = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 3, hitpoints = '1', options = '5', color = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 4, hitpoints = '1', options = '5', color = '4' }
				}
			},
			new BrushCategory{ name = "pipe_part", key = KeyCode.P, spriteId = "pipe_part_" + 0,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 0, hitpoints = '2', options = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 1, hitpoints = '2', options = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 2, hitpoints = '2', options = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 3, hitpoints = '2', options = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 4, hitpoints = '2', options = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_part_" + 5, hitpoints = '2', options = '5' },
				}
			},
			new BrushCategory{ name = "line_end", key = KeyCode.P, spriteId = "pipe_end_" + 0,  startIndex=0,
				types = new BrushData[] {
					normalField,
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_" + 0, hitpoints = '3', options = '0' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_" + 1, hitpoints = '3', options = '1' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_" + 2, hitpoints = '3', options = '2' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_" + 3, hitpoints = '3', options = '3' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_" + 4, hitpoints = '3', options = '4' },
					new BrushData { layerId = LayerId.Fields, typeId = "P", editor_spriteId = "pipe_end_" + 5, hitpoints = '3', options = '5' }
				}
			}
		};


		/// <summary>
		/// Only selectedIndex gets a non-default start. categoryIndex and brushIndex stay at 0 and
		/// the bool flags stay false, so a fresh instance already resolves currentBrush to slot 0
		/// of the first category: randomColor, in blocker/window.
		/// </summary>
		public LevelEditor() {
			// -1 cannot be a position in the category list or in any types array, so it stays
			// distinct from every real index until a caller assigns one.
			selectedIndex = -1;
		}
			
		/// <summary>
		/// isAvailable, isEnabled and isActive are independent auto-properties, all false after
		/// construction. None of the brush members consult them, so any gating of editor input on
		/// these flags happens in the callers.
		/// </summary>
		public bool isAvailable { get; set; }

		public bool isEnabled { get; set; }

		public bool isActive { get; set; }

		/// <summary>
		/// Position in _brushCategories, read by brushCategory on every access. Valid values are 0
		/// through 44, and nothing is checked on set, so a bad value only fails later, when
		/// brushCategory or currentBrush is read. Positions worth knowing: gems is 6, keys 7,
		/// locks_green to locks_lightblue are 8 to 13, the two spider_caged categories are 24 and
		/// 25, portals is 28, line_start_0 to line_start_5 are 37 to 42, pipe_part is 43 and
		/// line_end is 44.
		/// </summary>
		public int categoryIndex { get; set; }

		/// <summary>
		/// Looks the category up on each read instead of caching it, so a change to categoryIndex
		/// takes effect at once. The backing object is a List, so an index below 0 or above 44
		/// makes its indexer throw ArgumentOutOfRangeException.
		/// </summary>
		public BrushCategory brushCategory {
			// The returned category's startIndex is 0 for gems, keys, climber, wheel, Stone,
			// StoneBomb, cannongem, cleaner, rotate_cleaner, question and all eight pipe
			// categories. It is 1 for the other categories that set it, magnets included. Caged,
			// both spider_caged categories, tape and portals never set it, so they carry whatever
			// BrushCategory itself supplies.
			get { return _brushCategories[categoryIndex]; }
		}

		/// <summary>
		/// Returns the field's own list instance, not a copy. An Add or Remove through this
		/// property therefore changes what each categoryIndex refers to and what GetCategoryKeys
		/// returns. The readonly modifier only stops the field from being reassigned.
		/// </summary>
		public IList<BrushCategory> brushCategories {
			// Category names are not unique. Two categories are named spider_caged and differ only
			// by position: the one at 24 holds five "Z" and five "z" Covers entries after
			// normalCover (11 slots), and the one at 25 holds only the five "z" entries (6 slots).
			// Code that needs to tell them apart must use the index, not the name.
			get { return _brushCategories; }
		}

		/// <summary>
		/// Position within the current category's types array. It is not reset or clamped when
		/// categoryIndex changes, so the caller must bring it back into range after switching to a
		/// shorter category. Lengths vary widely: boss, treasure_box, magnets and Stone have 2
		/// entries, and addmoves has 5, with options '1', '2', '3', '5', so brushIndex 4 carries
		/// '5'. Spider_caged at 24 has 11 entries and portals has 17: slot 0 plus eight "p"/"P"
		/// pairs sharing an options letter 'a' to 'h'.
		/// </summary>
		public int brushIndex { get; set; }

		/// <summary>
		/// Stored only; no member of this class derives a brush from it, so it does not affect
		/// currentBrush.
		/// </summary>
		public int selectedIndex { get; set; }

		/// <summary>
		/// Resolves in two steps, first the category by categoryIndex and then the entry by
		/// brushIndex, and is recomputed on every read. Because the categories share static
		/// entries, reading slot 0 of background and slot 0 of creators gives the same normalField
		/// in both cases.
		/// </summary>
		public BrushData currentBrush {
			// A category is not tied to one layer: blocker/window has a Fields "A" entry among its
			// Items entries, and climber ends with a Covers "S" entry after its Items entries.
			// Code that applies the brush has to read each result's layerId rather than infer the
			// layer from the category.
			get {
				// For example, categoryIndex 39 is line_start_2, and brushIndex 1 gives the Fields
				// "P" entry with hitpoints '1', options '2', color '3' and editor_spriteId
				// "pipe_part_3" (no spriteId). In every line_start_N the options digit is N and
				// the colors run upward from N+1, wrapping after 5, so line_start_2 yields colors
				// 3, 4, 5, 0, 1 and never 2. pipe_part and line_end use the same "P" type with
				// hitpoints '2' and '3' and set no color. A brushIndex outside the types array
				// makes the array indexer throw IndexOutOfRangeException.
				BrushData brushData = brushCategory.types[brushIndex];
				// Entries can differ only in hitpoints or options. Converter's five 'e' entries
				// differ in hitpoints '1' to '5' and in sprite ids editor_converter_ice1 to
				// editor_converter_ice5. The entry after them repeats hitpoints '5' but with
				// options 'i' and spriteId "converter_ice5".
				return brushData;
			}
		}

		/// <summary>
		/// Builds one key per category in table order, so entry i is the key of category i and the
		/// count matches the category count. Duplicates are kept, not merged: KeyCode.P appears for
		/// portals and all eight pipe categories, KeyCode.F for the six locks and layered, and
		/// KeyCode.B at positions 1, 2 and 3. A search for the first KeyCode.B therefore finds only
		/// background, at 1.
		/// </summary>
		public IList<KeyCode> GetCategoryKeys(){
			// A new list on every call, so callers may change the result without touching the
			// category table.
			IList<KeyCode> categoryKeys = new List<KeyCode> ();
			foreach (BrushCategory bc in _brushCategories) {
				// Other shared keys: KeyCode.N is used by cannongem, cleaner and rotate_cleaner,
				// KeyCode.C by caged and both spider_caged categories, KeyCode.A by gems and keys,
				// KeyCode.O by boss and treasure_box, KeyCode.T by tape and Stone, and KeyCode.H
				// by addmoves and wheel.
				categoryKeys.Add(bc.key);
			}

			return categoryKeys;
		}
	}
}
