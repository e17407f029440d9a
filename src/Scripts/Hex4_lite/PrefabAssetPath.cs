/*
 * Collects resource path strings for board items, game objects, UI screens and asset folders, plus
 * one helper that turns a path into a live object. GetInstance loads the path through
 * ResourcesEx.LoadResourcesOrLocal, instantiates it, parents it under the given transform and
 * resets its local position and scale. Most constants are complete prefab paths. Some end in an
 * underscore or a slash and only form a path once more text is joined on, and one is a bare layer
 * name.
 */
using shaco;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Holds only constants and a static helper and keeps no state.
	/// </summary>
	public class PrefabAssetPath
	{
        /// <summary>
        /// Complete paths without a file extension; each can be passed to GetInstance as it stands.
        /// </summary>
        public const string GAME = "Prefabs/Game/Game";
        public const string BOARD = "Prefabs/Game/Board";
		public const string STATIC_BOARD_ITEM = "Prefabs/Game/Items/StaticBoardItem";
		
		/// <summary>
		/// Board item paths live under Prefabs/Game/Items and mostly end in Prefab, but the file
		/// name is what counts: BOARD_ITEM_LAYERED_ITEM, for instance, points at FishcanPrefab.
		/// </summary>
		public const string BOARD_ITEM_NORMAL = "Prefabs/Game/Items/NormalGemPrefab";
		public const string BOAED_ITEM_ADDMOVES = "Prefabs/Game/Items/AddMovesPrefab";
		/// <summary>
		/// Ends in an underscore, so it is a prefix: passed alone, GetInstance would look for an
		/// asset whose name ends in that underscore.
		/// </summary>
		public const string BOARD_ITEM_KEY = "Prefabs/Game/Items/KeyPrefab_";
		public const string PORTAL_ENTRANCE = "Prefabs/Game/Items/PortalEntrancePrefab";
		public const string PORTAL_EXIT = "Prefabs/Game/Items/PortalExitPrefab";
		public const string BOARD_ITEM_BOMB = "Prefabs/Game/Items/BombPrefab";
		public const string BOARD_ITEM_COLOR_BOMB = "Prefabs/Game/Items/ColorBombPrefab";
		public const string BOARD_ITEM_COLOR_BOMB_NORMAL = "Prefabs/Game/Items/ColorBombNormalPrefab";
		public const string BOARD_ITEM_DOUBLE_BOMB = "Prefabs/Game/Items/DoubleBombPrefab";
		public const string BOARD_ITEM_BULLET = "Prefabs/Game/Items/BulletPrefab";
		public const string BOARD_ITEM_COLORBULLET = "Prefabs/Game/Items/ColorBulletPrefab";
		public const string BOARD_ITEM_BULLET_HORIZONTAL = "Prefabs/Game/Items/BulletPrefab_Horizontal";
		public const string BOARD_ITEM_BULLETSTAR = "Prefabs/Game/Items/BulletStarPrefab";
		public const string BOARD_ITEM_COLORBULLETSTAR = "Prefabs/Game/Items/ColorBulletStarPrefab";
		public const string BOARD_ITEM_BULLETBOMB = "Prefabs/Game/Items/BulletBombPrefab";
		public const string BOARD_ITEM_COLORBULLETBOMB = "Prefabs/Game/Items/ColorBulletBombPrefab";
		public const string BOARD_ITEM_RAINBOW = "Prefabs/Game/Items/RainbowPrefab";
		public const string BOARD_ITEM_COLORRAINBOW = "Prefabs/Game/Items/ColorRainbowPrefab";
		public const string BOARD_ITEM_RAINBOW_BOMB = "Prefabs/Game/Items/RainbowBombPrefab";
		public const string BOARD_ITEM_RAINBOW_BULLET = "Prefabs/Game/Items/RainbowBulletPrefab";
		public const string BOARD_ITEM_DOUBLE_RAINBOW = "Prefabs/Game/Items/DoubleRainbowPrefab";
        public const string BOARD_ITEM_LAYERED_ITEM = "Prefabs/Game/Items/FishcanPrefab";
		public const string BOARD_ITEM_ICAN = "Prefabs/Game/Items/IcanPrefab";
		public const string BOARD_ITEM_STONE = "Prefabs/Game/Items/StonePrefab";
		/// <summary>
		/// Stone variants follow the pattern Stone, then effect, then Prefab; the constant names
		/// and file names do not always match in form, so STARBOMB maps to Starbomb.
		/// </summary>
		public const string BOARD_ITEM_STONE_BULLET = "Prefabs/Game/Items/StoneBulletPrefab";
		public const string BOARD_ITEM_STONE_BOMB = "Prefabs/Game/Items/StoneBombPrefab";
		public const string BOARD_ITEM_STONE_TRIBULLET = "Prefabs/Game/Items/StoneTriBulletPrefab";
		public const string BOARD_ITEM_STONE_DOUBLE_BOMB = "Prefabs/Game/Items/StoneDoubleBombPrefab";
		public const string BOARD_ITEM_STONE_RAINBOW = "Prefabs/Game/Items/StoneRainbowPrefab";
		public const string BOARD_ITEM_STONE_DOUBLE_RAINBOW = "Prefabs/Game/Items/StoneDoubleRainbowPrefab";
		public const string BOARD_ITEM_STONE_STARBOMB = "Prefabs/Game/Items/StoneStarbombPrefab";
		/// <summary>
		/// The countdown family repeats the same five effects for stone, dirt and climber hosts.
		/// </summary>
		public const string BOARD_ITEM_COUNTDOWN_STONE_BULLET = "Prefabs/Game/Items/CountDownStoneBulletPrefab";
		public const string BOARD_ITEM_COUNTDOWN_STONE_BOMB = "Prefabs/Game/Items/CountDownStoneBombPrefab";
		public const string BOARD_ITEM_COUNTDOWN_STONE_TRIBULLET = "Prefabs/Game/Items/CountDownStoneTriBulletPrefab";
		public const string BOARD_ITEM_COUNTDOWN_STONE_RAINBOW = "Prefabs/Game/Items/CountDownStoneRainbowPrefab";
		public const string BOARD_ITEM_COUNTDOWN_STONE_STARBOMB = "Prefabs/Game/Items/CountDownStoneStarbombPrefab";

		public const string BOARD_ITEM_COUNTDOWN_DIRT_STARBOMB 			= "Prefabs/Game/Items/CountDownDirtStarbombPrefab";
		public const string BOARD_ITEM_COUNTDOWN_DIRT_RAINBOW 			= "Prefabs/Game/Items/CountDownDirtRainbowPrefab";
		public const string BOARD_ITEM_COUNTDOWN_DIRT_TRIBULLET 		= "Prefabs/Game/Items/CountDownDirtTriBulletPrefab";
		public const string BOARD_ITEM_COUNTDOWN_DIRT_BOMB 				= "Prefabs/Game/Items/CountDownDirtBombPrefab";
		public const string BOARD_ITEM_COUNTDOWN_DIRT_BULLET 			= "Prefabs/Game/Items/CountDownDirtBulletPrefab";

		public const string BOARD_ITEM_COUNTDOWN_CLIMBER_BULLET 		= "Prefabs/Game/Items/CountDownClimberBulletPrefab";
		public const string BOARD_ITEM_COUNTDOWN_CLIMBER_BOMB 			= "Prefabs/Game/Items/CountDownClimberBombPrefab";
		public const string BOARD_ITEM_COUNTDOWN_CLIMBER_TRIBULLET 		= "Prefabs/Game/Items/CountDownClimberTriBulletPrefab";
		public const string BOARD_ITEM_COUNTDOWN_CLIMBER_RAINBOW 		= "Prefabs/Game/Items/CountDownClimberRainbowPrefab";
		/// <summary>
		/// Casing differs here: the climber path spells StarBomb while the stone and dirt paths
		/// spell Starbomb, so each path has to be used exactly as written.
		/// </summary>
		public const string BOARD_ITEM_COUNTDOWN_CLIMBER_STARBOMB 		= "Prefabs/Game/Items/CountDownClimberStarBombPrefab";

		
        public const string BOARD_ITEM_CAGED_ITEM = "Prefabs/Game/Items/CagedItemPrefab";
		/// <summary>
		/// Another prefix ending in an underscore, like the switcher, pipe and converter cover
		/// paths below.
		/// </summary>
		public const string BOARD_ITEM_LOCK = "Prefabs/Game/Items/LockPrefab_";
        public const string BOARD_ITEM_NET_FACTORY_ITEM = "Prefabs/Game/Items/NetFactoryItemPrefab";
        public const string BOARD_ITEM_NET_ITEM = "Prefabs/Game/Items/NetItemPrefab";
        public const string BOARD_ITEM_TAPE_ITEM = "Prefabs/Game/Items/TapeItemPrefab";
        public const string BOARD_ITEM_VIRAL_ITEM = "Prefabs/Game/Items/ViralItemPrefab";
        public const string BOARD_ITEM_DIRT = "Prefabs/Game/Items/DirtPrefab";
        public const string BOARD_ITEM_BACKGROUND_FIELD = "Prefabs/Game/Items/BackgroundFieldPrefab";
		/// <summary>
		/// This path and ExitField lack the Prefab ending that most item paths carry.
		/// </summary>
		public const string BOARD_ITEM_DEFAULT_BACKGROUND_FIELD = "Prefabs/Game/Items/DefaultBackgroundField";
		public const string BOARD_ITEM_EXIT_FIELD = "Prefabs/Game/Items/ExitField";
        public const string BOARD_ITEM_SWITCHER_FIELD = "Prefabs/Game/Items/SwitcherField_";
		public const string BOARD_ITEM_Pipe_FIELD = "Prefabs/Game/Items/PipeField_";
		public const string BOARD_ITEM_CONVERTER_COVER = "Prefabs/Game/Items/ConverterCover_";
		public const string BOARD_ITEM_CREATOR_FIELD = "Prefabs/Game/Items/CreatorFieldPrefab";
		public const string BOARD_ITEM_MAGNETCOVER = "Prefabs/Game/Items/MagnetCoverItemPrefab";
        public const string BOARD_ITEM_DROPPING = "Prefabs/Game/Items/DroppingItemPrefab";
        public const string BOARD_ITEM_COLUMN_BURSTER_EFFECT = "Prefabs/Game/Items/ColumnBursterEffectPrefab";

		/// <summary>
		/// A loadable path whose last segment equals BOARD_ITEM_LAYER_NAME; the name constant is a
		/// plain name, not a path.
		/// </summary>
		public const string BOARD_ITEM_LAYER = "Prefabs/Game/BoardItemLayer";
		public const string BOARD_ITEM_LAYER_NAME = "BoardItemLayer";

		public const string BOARD_ITEM_CLIMBER = "Prefabs/Game/Items/ClimberPrefab";
		public const string BOARD_ITEM_CANNON = "Prefabs/Game/Items/CannonPrefab";
        public const string BOARD_ITEM_CLEANER = "Prefabs/Game/Items/CleanerPrefab";
        public const string BOARD_ITEM_CLEANER_ROTATE = "Prefabs/Game/Items/CleanerRotatePrefab";



        
		public const string BOARD_ITEM_CANNON_GEM = "Prefabs/Game/Items/CannonGemPrefab";
		public const string BOARD_ITEM_WHEEL = "Prefabs/Game/Items/WheelPrefab";

        /// <summary>
        /// Two boost view paths in the same folder, one with a _5 ending.
        /// </summary>
        public const string BOOST_VIEW = "Prefabs/Game/Boosts/BoostView";
	    public const string BOOST_VIEW_5 = "Prefabs/Game/Boosts/BoostView_5";

		public const string BOARD_ITEM_BOSS = "Prefabs/Game/Items/BossPrefab";
		public const string BOARD_ITEM_BOSS_PART = "Prefabs/Game/Items/BossPartPrefab";
		public const string BOARD_ITEM_TREASUREBOX = "Prefabs/Game/Items/TreasureBoxPrefab";
		public const string BOARD_ITEM_BOSS_TREASUREBOXPART = "Prefabs/Game/Items/TreasureBoxPartPrefab";


		public const string BOARD_ITEM_TUTORIAL_COVER = "Prefabs/Game/Items/TutorialCoverPrefab";
		public const string BOARD_ITEM_VIRAL_FACTORY = "Prefabs/Game/Items/ViralFactoryPrefab";
		public const string BOARD_ITEM_QUESTION = "Prefabs/Game/Items/QuestionPrefab";
		public const string BOARD_ITEM_QUESTION_BOX = "Prefabs/Game/Items/QuestionBoxPrefab";
		


		/// <summary>
		/// The plain path and the prefix differ only by the trailing underscore; the five paths
		/// after them are the prefix with fixed suffixes written out.
		/// </summary>
		public const string BOARD_ITEM_PUMPKIN_BOX = "Prefabs/Game/Items/PumpkinBoxPrefab";
		public const string BOARD_ITEM_PUMPKIN_BOX_ = "Prefabs/Game/Items/PumpkinBoxPrefab_";
		public const string BOARD_ITEM_PUMPKIN_BOX_LINEBOMB = "Prefabs/Game/Items/PumpkinBoxPrefab_skill76";
		public const string BOARD_ITEM_PUMPKIN_BOX_STARBOMB = "Prefabs/Game/Items/PumpkinBoxPrefab_skill77";
		public const string BOARD_ITEM_PUMPKIN_BOX_ROUNDBOMB = "Prefabs/Game/Items/PumpkinBoxPrefab_skill78";
		public const string BOARD_ITEM_PUMPKIN_BOX_TRILINE = "Prefabs/Game/Items/PumpkinBoxPrefab_skill79";
		public const string BOARD_ITEM_PUMPKIN_BOX_RAINBOW = "Prefabs/Game/Items/PumpkinBoxPrefab_skill80";

		/// <summary>
		/// Companion paths share the Items folder with the board items.
		/// </summary>
		public const string COMPANION_ITEM_COLOR_COLLECT = "Prefabs/Game/Items/CompanionColorCollectPrefab";
		public const string COMPANION_SNAKE = "Prefabs/Game/Items/SnakePrefab";

		public const string BOARD_ITEM_BLACK_HOLE = "Prefabs/Game/Items/BlackHolePrefab";
		public const string BOARD_ITEM_BLACK_HOLE_Small = "Prefabs/Game/Items/SmallBlackHolePrefab";

        /// <summary>
        /// From here on, paths point outside Prefabs/Game/Items to scene objects and UI screens,
        /// mostly under Prefabs/UI/NGUI.
        /// </summary>
        public const string TOUCH_COLLIDER = "Prefabs/Game/TouchCollider";
        /// <summary>
        /// Sits under Prefabs/UI/GUIScript, while WORLD_MAP_PREFAB_PATH below sits under
        /// Prefabs/UI/NGUI/WorldMap.
        /// </summary>
        public const string WORLD_MAP = "Prefabs/UI/GUIScript/WorldMap";
        public const string GAME_HUD = "Prefabs/Game/GameHUD";
        public const string CAMERA = "Prefabs/Misc/Camera";
		public const string INTRO_ANIMATION = "Prefabs/Intro/IntroAnimation";
		public const string OBJECTIVE_VIEW = "Prefabs/UI/NGUI/ObjectiveView";
		public const string COMPANION_VIEW = "Prefabs/UI/NGUI/Companion";
		public const string COMPANION_CHARACTER_VIEW = "Prefabs/UI/NGUI/CharacterScreen";
		public const string TUTORIAL_UI_VIEW = "Prefabs/UI/NGUI/TutorialUIScreen";
		public const string COMMON_TUTORIAL_UI_VIEW = "Prefabs/UI/NGUI/CommonTutorialUIScreen";
		public const string COMMON_UI_ANIMATION = "Prefabs/UI/NGUI/UIAnimationScreen";
		public const string CONNECT_VIEW = "Prefabs/UI/NGUI/ConnectView";
		public const string PREFILL_CONNECT_VIEW = "Prefabs/UI/NGUI/PrefillConnectView";
        public const string HIGHSCORE_VIEW = "Prefabs/UI/NGUI/HighscoreView";
		/// <summary>
		/// Paths ending in a slash name folders rather than single assets; a file name has to be
		/// joined on before the result names something loadable.
		/// </summary>
		public const string BOOSTS = "Prefabs/UI/NGUI/Boosts/";
        public const string AVATAR_PATH = "Prefabs/Avatar/";
        public const string MINI_AVATAR_PATH = "Prefabs/Avatar/Mini/";
        public const string MYPAGE_BG_PATH = "Prefabs/MyPage/BG/";
        public const string MYPAGE_ITEM_PATH = "Prefabs/MyPage/Item/";
        public const string MYPAGE_TANTOU_PATH = "Prefabs/MyPage/Tantou/";
		public const string NET_SCOUT_VIEW = "Prefabs/UI/NGUI/NetScoutScreen";
		public const string STORY_MANAGER_VIEW = "Prefabs/UI/NGUI/StoryManagerScreen";

		public const string WORLD_MAP_PREFAB_PATH = "Prefabs/UI/NGUI/WorldMap/Map";
        public const string AVATAR_VICTORY = "Prefabs/UI/NGUI/VictoryScreen/";

        public const string IDENTITY_CONFLICT = "Prefabs/UI/NGUI/IdentityConflictScreen";
		/// <summary>
		/// Lives under Prefabs/UI/Spine_Prefab rather than the NGUI folder.
		/// </summary>
		public const string CONTINUE_PATH = "Prefabs/UI/Spine_Prefab/continue";
		
		/// <summary>
		/// Apart from the bare layer name, this is the only value not starting with Prefabs/; it is
		/// a folder prefix too.
		/// </summary>
		public const string GACHA_PATH = "Gacha/";

		public const string WORLD_MAP_BUBBLE_PREFAB = "Prefabs/UI/NGUI/WorldMapPicBubble";
		

        /// <summary>
        /// Takes a full path such as GAME, or one built from a prefix, and returns a new instance
        /// placed at the parent's origin with unit local scale; the caller owns the instance.
        /// </summary>
        public static GameObject GetInstance(string path, Transform parent)
        {
            GameObject prefab = ResourcesEx.LoadResourcesOrLocal(path) as GameObject;
            GameObject result = GameObject.Instantiate(prefab) as GameObject;
            // SetParent keeps the world transform by default, which is why local position and
            // scale are reset afterwards; local rotation stays as SetParent leaves it.
            result.transform.SetParent(parent);
            result.transform.localPosition = Vector3.zero;
            result.transform.localScale = Vector3.one;
            return result;
        }
	}
} // namespace Alsanor.Hex4
