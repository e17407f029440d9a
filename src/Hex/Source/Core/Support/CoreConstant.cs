/*
 * Shared constants for the game core: sequential integer ids for passive skills, sprite name
 * strings, one-character type codes for stone and countdown bombs, and a two-value text format.
 * PassiveSkillID hands out each id from a shared counter while the class initializes, so the ids
 * follow declaration order. The string classes only hold values; none of the code here reads them.
 */
using UnityEngine;


namespace Alsanor.Hex4
{
    /// <summary>
    /// Static field initializers run in declaration order, so None is 0, ADD_MOVES is 1 and so on
    /// up to INIT_SKILL_CHARGE at 13, which leaves count at 14. Inserting or reordering a line
    /// renumbers every id after it, which matters wherever these numbers are stored or compared.
    /// </summary>
    public static class PassiveSkillID
    {

        /// <summary>
        /// count is public and writable. The ids are readonly copies taken during initialization,
        /// so changing count later alters no id, but count then no longer equals the number of ids.
        /// </summary>
        public static int count           = 0;
        public readonly static int None = count++;
        public readonly static int ADD_MOVES = count++;
        public readonly static int ADD_TIME = count++;
        public readonly static int INIT_1_Line_BOMB = count++;
        public readonly static int INIT_3_LINE_BOMB = count++;
        public readonly static int INIT_CYCLE_BOMB = count++;
        public readonly static int INIT_RAINBOW_BOMB = count++;
        public readonly static int INIT_CROSS_BOMB = count++;
        public readonly static int INIT_BIG_CYCLE_BOMB = count++;
        public readonly static int INIT_DOUBLE_RAINBOW_BOMB = count++;
        public readonly static int ADD_SCORE = count++;
        public readonly static int ADD_BOSS_HURT = count++;
        public readonly static int SPEED_UP_SKILL_CHARGE = count++;
        public readonly static int INIT_SKILL_CHARGE = count++;
    }

	/// <summary>
	/// Several values share prefixes. ENTER_FIELD and ENTER_FIELD_EDITOR begin with FIELD,
	/// LAYERED_BASE begins with LAYERED_ITEM, and CANNON_GEM_LIGHTBLUE begins with CANNON_GEM_. A
	/// prefix test for the shorter value therefore also matches the longer one.
	/// </summary>
	public class SpriteId
	{
		public const string FIELD = "hex_";
		public const string EXIT_FIELD = "exit";
		public const string ENTER_FIELD = "hex_0";
        /// <summary>
        /// ENTER_FIELD_EDITOR and SPAWN_CLIMBER_FIELD_EDITOR hold the same string, so comparing a
        /// sprite name cannot tell them apart.
        /// </summary>
        public const string ENTER_FIELD_EDITOR = "hex_entrance";
        public const string SPAWN_CLIMBER_FIELD_EDITOR = "hex_entrance";
        public const string PURPLE_DROID = "purple_droid";

		public const string BOBM_COLOR_GREEN = "bomb_color_green";
		public const string BULLET_COLOR_BLUE = "bullet_color_blue";
		public const string STAR_COLOR_RED = "star_color_red";
		public const string RAINBOW_COLOR_LIGHTBLUE = "rainbow_color_lightblue";
		public const string TRIBULLET_COLOR_YELLOW = "tribullet_color_yellow";

        /// <summary>
        /// Each value in this group equals the matching value above with "_new" appended, although
        /// the first constant name here is spelled BOMB_ and the one above BOBM_.
        /// </summary>
        public const string BOMB_COLOR_GREEN_NEW = "bomb_color_green_new";
        public const string BULLET_COLOR_BLUE_NEW = "bullet_color_blue_new";
        public const string STAR_COLOR_RED_NEW = "star_color_red_new";
        public const string RAINBOW_COLOR_LIGHTBLUE_NEW = "rainbow_color_lightblue_new";
        public const string TRIBULLET_COLOR_YELLOW_NEW = "tribullet_color_yellow_new";

        public const string RED_DROID = "red_droid";

		public const string RAINBOW_DROID = "rainbow_droid";
		public const string BOMB = "bomb";
		public const string BULLET = "bullet";
		public const string RAINBOW = "rainbow";
		public const string DOUBLE_BOMB = "doublebomb";

		public const string RAIN_BOMB = "rainbomb";
		public const string RAIN_BULLET = "rainbullet";
		public const string BULLET_BOMB = "bulletbomb";
		public const string DOUBLE_RAINBOW = "doublerainbow";
        public const string BULLET_STAR = "bulletstar";
		public const string LAYERED_ITEM = "layer_";
		public const string ICAN_LAYERED_ITEM = "ican_";

		public const string DIRT_ITEM = "dirt_";

		public const string ADDMOVES = "addmoves_";
		public const string DROPPING_1_ITEM = "diamond1";
		public const string DROPPING_2_ITEM = "diamond2";
		public const string DROPPING_3_ITEM = "diamond3";

		public const string EVENT_DROPPING_1_ITEM = "event_currency";
		public const string TREASURE_BOX_DROPPING_1 = "treasure_box_1";
		public const string TREASURE_BOX_DROPPING_2 = "treasure_box_2";
		public const string TREASURE_BOX_DROPPING_3 = "treasure_box_3";

		public const string CAGED_COVER = "caged_";
        public const string SPIDER_CAGED_COVER = "spider_caged_";
		public const string TAPE_COVER = "tape_";
		public const string CREATOR_FIELD = "creator_";

		public const string MAGNET_BACKGROUND = "magnet_bg";
		public const string MAGNET_COVER = "magnet";

		public const string VIRAL_ITEM = "chocolate";
		public const string VIRAL_FACTORY_ITEM = "chocolate_machine";

		public const string RANDOM_GEM = "random_color";
		public const string BLUE_GEM = "blue";
		public const string GREEN_GEM = "green";
		public const string PINK_GEM = "pink";
        public const string LIGHTBLUE_GEM = "lightblue";
		public const string RED_GEM = "red";
		public const string YELLOW_GEM = "yellow";

		public const string GLUE = "glue";
		public const string WINDOW = "window";

		public const string BLOCKER = "blocker";
		public const string SPAWNER = "spawner";

		public const string TUTORIAL_COVER = "hexwhite";

		public const string MAP_CURRENT = "node_noN";
		public const string MAP_UNLOCKED = "node_green_noN";
		public const string MAP_LOCKED = "node_cheese_noN";
		public const string SELECTION_HIGHLIGHT = "selection_highlight";

		public const string EMPTY = "empty";

		public const string COMPANION_ICON = "icon_companion_";

		public const string BOSS = "boss";
        public const string LAYERED_BASE = "layer_2";

        public const string PORTAL_ENTRANCE = "portal_entrance";
        public const string PORTAL_EXIT = "portal_exit";
        
        public const string CLIMBER_BLUE = "Climber_Blue";
        public const string CLIMBER_GREEN = "Climber_Green";
        public const string CLIMBER_LIGHTBLUE = "Climber_LightBlue";
        public const string CLIMBER_PINK = "Climber_Pink";
        public const string CLIMBER_RED = "Climber_Red";
        public const string CLIMBER_YELLOW = "Climber_Yellow";
        public const string CLIMBER_RANDOM = "Climber_Random";
        public const string CANNON_FIXED = "cannon_fixed_";
        public const string STONE = "stone";
        public const string STONE_BULLET = "stone_cover_bullet";
        public const string STONE_BOMB = "stone_cover_bomb";
        public const string STONE_TRIBULLET = "stone_cover_tribullet";
        public const string STONE_STARBOMB = "stone_cover_starbullet";
        public const string STONE_DOUBLE_BOMB = "stone_cover_double_bomb";
        public const string STONE_RAINBOW = "stone_cover_rainbow";
        public const string STONE_DOUBLE_RAINBOW = "stone_cover_double_rainbow";
        
        public const string CANNON_ROTATING = "cannon_rotating_";
        public const string CANNON_GEM_LIGHTBLUE = "cannon_gem_lightblue_";
        public const string CANNON_GEM_ = "cannon_gem_";
        
        public const string CLEANER_ = "fan_";
        public const string ROTATE_CLEANER_ = "rotate_fan_";
        
        public const string WHEEL = "Wheel";
        public const string WHEEL_4GEM = "Wheel_4Gem";
        public const string WHEEL_5GEM = "Wheel_5Gem";
        public const string WHEEL_6GEM = "Wheel_6Gem";
        
        public const string QUESTION_BLUE = "question_blue";
        public const string QUESTION_GREEN = "question_green";
        public const string QUESTION_LIGHTBLUE = "question_lightblue";
        public const string QUESTION_PINK = "question_pink";
        public const string QUESTION_RED = "question_red";
        public const string QUESTION_YELLOW = "question_yellow";
        public const string QUESTION_RANDOM = "question_random";


        public const string KEY = "key_";
        public const string LOCK = "lock_";

        public const string RANDOM = "random";
        public const string SWITCHER = "switcher_";
        public const string CONVERTER = "converter_";
        public const string PIPE = "pipe_";

        public const string PUMPKIN = "pumpkin";

    }

	/// <summary>
	/// The codes are the one-character strings "0" to "6", held in static readonly fields rather
	/// than const. They therefore cannot serve as switch case labels and have to be compared with
	/// string equality.
	/// </summary>
	public class StoneBombTypeID
	{
		public static readonly string Bullet = "0";
		public static readonly string Bomb = "1";
		public static readonly string TriBullet = "2";
		public static readonly string DoubleBomb = "3";
		public static readonly string Rainbow = "4";
		public static readonly string DoubleRainbow = "5";
		public static readonly string StarBullet = "6";
	}
	/// <summary>
	/// Both countdown classes use the letters a to e for the same five types, so a code alone does
	/// not show which class it came from. Neither class has DoubleBomb or DoubleRainbow.
	/// </summary>
	public class CountDownStoneBombTypeID
	{
		public static readonly string Bullet = "a";
		public static readonly string Bomb = "b";
		public static readonly string TriBullet = "c";
		public static readonly string Rainbow = "d";
		public static readonly string StarBullet = "e";
	}
	public class CountDownBombTypeID
	{
		public static readonly string Bullet = "a";
		public static readonly string Bomb = "b";
		public static readonly string TriBullet = "c";
		public static readonly string Rainbow = "d";
		public static readonly string StarBullet = "e";
	}

	public class TextSnippets
	{
		/// <summary>
		/// Format string with two placeholders; formatting it with 3 and 10 gives "3/10".
		/// </summary>
		public const string X_OF_Y = "{0}/{1}";
	}


}
