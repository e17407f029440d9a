using Entitas;
using strange.extensions.command.impl;
using UnityEngine;

namespace Alsanor.Hex4
{
	/// <summary>
	/// Makes the entity the item that a type code names (the codes of the level's items layer, of the level
	/// editor's brushes and of the items' serialization; "&lt;", "#", "&gt;" and "/" for the skills' bombs and lines),
	/// at the board index. From the level data an item takes the color, hitpoints and options of its cell there
	/// (a random color as ColorId.Random, which InitRandomColors settles); otherwise a random color of the round
	/// and the options' hitpoints.
	/// </summary>
	public class InitItem : Command
	{
		// a cannon gem's direction that makes the factory choose one at random
		private const int RANDOM_DIRECTION = 6;

		[Inject]
		public Entity item { get; set; }

		[Inject]
		public string type { get; set; }

		[Inject]
		public int index { get; set; }

		[Inject]
		public InitItemOptionsVO options { get; set; }

		[Inject]
		public IItemFactory itemFactory { get; set; }

		[Inject]
		public IBoard board { get; set; }

		[Inject]
		public ILevel level { get; set; }

		[Inject]
		public ILayerMap layerMap { get; set; }

		[Inject]
		public IColors colors { get; set; }

		[Inject]
		public IRound round { get; set; }

		public override void Execute()
		{
			bool fromLevel = options.initFromLevelData;
			int hitpoints = options.hitpoints;

			switch (type)
			{
				// gems and blockers
				case "*":
					itemFactory.InitNormalGem(item, index, GetColor());
					break;
				case "o":
					itemFactory.InitEmptyItem(item, index, LayerId.Items);
					break;
				case "-":
					itemFactory.InitWindowGem(item, index);
					break;
				case "+":
					itemFactory.InitBlockingGem(item, index);
					break;
				case "G":
					itemFactory.InitGlue(item, index);
					break;
				case "y":
					itemFactory.InitKey(item, index, GetColor());
					break;
				case "Q":
					itemFactory.InitQuestionGem(item, index, GetColor());
					break;
				case "c":
					itemFactory.InitClimber(item, index, GetColor());
					break;
				case "g":
					itemFactory.InitCannonGem(item, index, GetColor(), GetDirection());
					break;
				case "C":
					itemFactory.InitCannon(item, index, false);
					break;
				case "e":
					itemFactory.InitCleaner(item, index, true, GetDirection());
					break;
				case "f":
					itemFactory.InitCleaner(item, index, false, GetDirection());
					break;
				case "T":
					itemFactory.InitStone(item, index);
					break;
				case "U":
					// options "a".."e": a count-down stone bomb, its count the hitpoints
					if (fromLevel && char.IsLetter(GetFromLevel("options") ?? "0", 0))
					{
						itemFactory.InitCountDownStoneBomb(item, index, GetFromLevel("options"), GetCount(hitpoints));
						break;
					}
					itemFactory.InitStoneBomb(item, index);
					break;
				case "k":
					itemFactory.InitCountDownBomb(item, index, GetFromLevel("options"), GetCount(hitpoints));
					break;
				case "O":
					itemFactory.InitPumpkinBox(item, index, GetFromLevel("options"));
					break;

				// obstacles with hitpoints
				case "d":
					itemFactory.InitDirtGem(item, index, fromLevel, hitpoints);
					break;
				case "i":
					itemFactory.InitIcanItem(item, index, fromLevel, hitpoints);
					break;
				case "=":
					itemFactory.InitLayeredItem(item, index, fromLevel, hitpoints);
					break;
				case "w":
					itemFactory.InitWheel(item, index, fromLevel, hitpoints);
					break;
				case "H":
					itemFactory.InitAddMoves(item, index, hitpoints, fromLevel);
					break;
				case "V":
					itemFactory.InitViralItem(item, index);
					break;
				case "W":
					itemFactory.InitViralFactoryItem(item, index);
					break;

				// boss and treasure box
				case "$":
					itemFactory.InitBoss(item, index);
					break;
				case "%":
					itemFactory.InitBossPart(item, index);
					break;
				case "￥":
					itemFactory.InitTreasureBox(item, index);
					break;
				case "E":
					itemFactory.InitTreasureBoxPart(item, index);
					break;

				// droppables
				case "!":
					itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop1);
					break;
				case "|":
					itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop2);
					break;
				case ":":
					itemFactory.InitDroppingItem(item, index, ItemTypeId.Drop3);
					break;
				case "M":
					itemFactory.InitEventDroppingItem(item, index, ItemTypeId.EventDrop1);
					break;
				case "t":
					itemFactory.InitTreasureBoxDroppingItem(item, index, GetBoxId(fromLevel, hitpoints), ItemTypeId.TreasureBoxDrop1);
					break;
				case "p":
					itemFactory.InitTreasureBoxDroppingItem(item, index, GetBoxId(fromLevel, hitpoints), ItemTypeId.TreasureBoxDrop2);
					break;
				case "q":
					itemFactory.InitTreasureBoxDroppingItem(item, index, GetBoxId(fromLevel, hitpoints), ItemTypeId.TreasureBoxDrop3);
					break;

				// specials and their merges
				case "b":
					itemFactory.InitBomb(item, index);
					break;
				case "s":
					itemFactory.InitBullet(item, index);
					break;
				case "r":
					itemFactory.InitRainbow(item, index);
					break;
				case "B":
					itemFactory.InitDoubleBomb(item, index);
					break;
				case "S":
					itemFactory.InitBulletStar(item, index);
					break;
				case "R":
					itemFactory.InitDoubleRainbow(item, index);
					break;
				case "Z":
					itemFactory.InitBulletBomb(item, index);
					break;
				case "Y":
					itemFactory.InitRainBomb(item, index);
					break;
				case "X":
					itemFactory.InitRainBullet(item, index);
					break;

				// companions' items
				case "n":
					itemFactory.InitSnake(item, index);
					break;
				case "<":
				case "#":
					itemFactory.InitSkillBomb(item, index);
					break;
				case ">":
					itemFactory.InitSkillCrossLine(item, index);
					break;
				case "/":
					itemFactory.InitSkillDoubleBomb(item, index);
					break;

				default:
					Debug.LogError("InitItem: no item of type '" + type + "' (index " + index + ")");
					break;
			}
		}

		private ColorId GetColor()
		{
			if (!options.initFromLevelData)
			{
				return round.GetRandomColor(false);
			}

			// a color code ("0".."5"), or "?" and "-" for a random one
			string code = GetFromLevel("colors");
			if (code != null && code.Length == 1 && char.IsDigit(code[0]))
			{
				return colors.GetColorId(Colors.COLOR + code);
			}
			return ColorId.Random;
		}

		// the direction from the level's options, or one at random
		private int GetDirection()
		{
			int direction;
			if (options.initFromLevelData && int.TryParse(GetFromLevel("options"), out direction) && direction >= 0 && direction < RANDOM_DIRECTION)
			{
				return direction;
			}
			return RANDOM_DIRECTION;
		}

		// a count-down bomb's count: the level's hitpoints, else the options'
		private int GetCount(int hitpoints)
		{
			int count;
			return options.initFromLevelData && int.TryParse(GetFromLevel("hitpoints"), out count) ? count : hitpoints;
		}

		// 0: the factory reads the box from the level's hitpoints
		private static int GetBoxId(bool fromLevel, int hitpoints)
		{
			return fromLevel ? 0 : hitpoints;
		}

		private string GetFromLevel(string key)
		{
			int x = board.GetGridX(index);
			int y = board.GetGridY(index) + board.scrollOffset;
			return level.GetFromLayer(layerMap.Get(LayerId.Items), key, x, y);
		}
	}
}
