/*
 * A factory of items over Entitas entities: each Init method receives an existing Entity and sets
 * it up as the kind its name gives, nearly always at an int index. A caller picks the method by
 * item kind; InitCover, InitField, InitTutorial and the countdown bombs take the kind or type as a
 * string instead. The initFromLevelData flag and the hitpoints and options defaults let a call say
 * whether it comes from level data and how strong the item is.
 */
using Entitas;

namespace Alsanor.Hex4
{
	public interface IItemFactory
	{
		void InitWindowGem(Entity item, int index);
		/// <summary>
		/// Besides the index, takes the gem's color and a direction as an int.
		/// </summary>
		void InitCannonGem(Entity item, int index, ColorId colorId, int direction);
		void InitClimber(Entity item, int index, ColorId colorId);
		/// <summary>
		/// The countdown variants take a type string and a round count; InitCountDownBomb below
		/// takes hitpoints in place of the round count.
		/// </summary>
		void InitCountdownClimberBomb(Entity item, int index, string type, int roundCount);
		void InitBlackHole(Entity item, int index);
		void InitSmallBlackHole(Entity item, int index);
		/// <summary>
		/// The three cover kinds share one shape: a level-data flag with no default, hitpoints
		/// defaulting to 1 and an options string defaulting to empty.
		/// </summary>
		void InitCagedCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");
		void InitNetCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");
		void InitTapeCover(Entity item, int index, bool initFromLevelData, int hitpoints = 1, string options = "");
		void InitColumnBursterEffect(Entity item, int index);
		/// <summary>
		/// Unlike the covers, initFromLevelData defaults to false here, as it does for the dirt,
		/// ican, layered, add-moves and wheel inits.
		/// </summary>
		void InitCreatorFields(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1);
		void InitNormalField(Entity item, int index);
		void InitNormalGem(Entity item, int index, ColorId colorId);
		void InitPumpkinBox(Entity item, int index, string icon);
		void InitQuestionBox(Entity item, int index, ColorId colorId);
		void InitQuestionGem(Entity item, int index, ColorId colorId);
		/// <summary>
		/// The two boost-item inits take no index, unlike every other method here.
		/// </summary>
		void InitBoostItem(Entity item);
		void InitBoostItem_5(Entity item);
		/// <summary>
		/// Generic cover entry taking the kind as a string, with no hitpoints or options; compare
		/// the typed cover inits above.
		/// </summary>
		void InitCover(Entity item, string type, int index, bool initFromLevelData);
		/// <summary>
		/// Empty and none items are the only ones given a LayerId besides the index.
		/// </summary>
		void InitEmptyItem(Entity item, int index, LayerId layerId);
		/// <summary>
		/// Field counterpart of InitCover: a kind string plus the level-data flag.
		/// </summary>
		void InitField(Entity item, string type, int index, bool initFromLevelData);
		void InitNoneItem(Entity item, int index, LayerId layerId);
		void InitTutorial(Entity item, string type, int index);
		void InitKey(Entity item, int index, ColorId colorId);
		void InitCountDownBomb(Entity item, int index, string type, int hitpoints);
		void InitCountDownStoneBomb(Entity item, int index, string type, int roundCount);
		void InitDirtGem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1);
		/// <summary>
		/// Dropping items take their ItemTypeId; InitEventDroppingItem has the same shape.
		/// </summary>
		void InitDroppingItem(Entity item, int index, ItemTypeId typeId);
		void InitIcanItem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1);
		void InitLayeredItem(Entity item, int index, bool initFromLevelData = false, int hitpoints = 1);
		void InitViralFactoryItem(Entity item, int index);
		void InitViralItem(Entity item, int index);
		void InitBomb(Entity item, int index);
		void InitBullet(Entity item, int index);
		void InitColorBomb(Entity item, int index, ColorId colorId);
		/// <summary>
		/// Each color special (bomb, bullet, rainbow, star, tribullet) has a WithSprite variant
		/// that also takes a sprite id string.
		/// </summary>
		void InitColorBombWithSprite(Entity item, int index, ColorId colorId, string spriteId);
		void InitColorBullet(Entity item, int index, ColorId colorId);
		void InitColorBulletWithSprite(Entity item, int index, ColorId colorId, string spriteId);
		void InitColorRainbow(Entity item, int index, ColorId colorId);
		void InitColorRainbowWithSprite(Entity item, int index, ColorId colorId, string spriteId);
		void InitColorStar(Entity item, int index, ColorId colorId);
		void InitColorStarWithSprite(Entity item, int index, ColorId colorId, string spriteId);
		void InitColorTribullet(Entity item, int index, ColorId colorId);
		void InitColorTribulletWithSprite(Entity item, int index, ColorId colorId, string spriteId);
		void InitRainbow(Entity item, int index);
		void InitSkillBomb(Entity item, int index);
		void InitSkillBombOne(Entity item, int index);
		void InitSkillCrossLine(Entity item, int index);
		void InitSkillDDBomb(Entity item, int index);
		void InitSkillDoubleBomb(Entity item, int index);
		/// <summary>
		/// Both extra parameters are optional: box id 0 and item type TreasureBoxDrop1 when
		/// omitted.
		/// </summary>
		void InitTreasureBoxDroppingItem(Entity item, int index, int boxID = 0, ItemTypeId itemTypeId = ItemTypeId.TreasureBoxDrop1);
		void InitBulletBomb(Entity item, int index);
		void InitBulletStar(Entity item, int index);
		void InitDoubleBomb(Entity item, int index);
		void InitBlockingGem(Entity item, int index);
		void InitGlue(Entity item, int index);
		void InitBoss(Entity item, int index);
		void InitBossPart(Entity item, int index);
		/// <summary>
		/// Cannon and cleaner take a rotating flag; the cleaner also takes a direction.
		/// </summary>
		void InitCannon(Entity item, int index, bool isRotating);
		void InitCleaner(Entity item, int index, bool isRotating, int direction);
		void InitSnake(Entity item, int index);
		void InitEventDroppingItem(Entity item, int index, ItemTypeId typeId);
		/// <summary>
		/// Takes the move count as well as the level-data flag, false by default.
		/// </summary>
		void InitAddMoves(Entity item, int index, int moves, bool initFromLevelData = false);
		void InitStone(Entity item, int index);
		void InitStoneBomb(Entity item, int index);
		void InitTreasureBox(Entity item, int index);
		void InitTreasureBoxPart(Entity item, int index);
		void InitDoubleRainbow(Entity item, int index);
		void InitRainBomb(Entity item, int index);
		void InitRainBullet(Entity item, int index);
		/// <summary>
		/// colorCount is 6 when not given.
		/// </summary>
		void InitWheel(Entity item, int index, bool initFromLevelData = false, int colorCount = 6);
	}
}
