/*
 * Sets up the field, item and cover entities of one board cell from level data. Execute works
 * through the injected dictionary in the order Fields, Items, Covers, so it must hold an entity
 * for each of those layers. When the cell is not visible, fixed placeholder types are used instead
 * of the level's layer data. Items are set up through the InitItem signal, while fields and covers
 * go straight to the item factory.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using Entitas;

namespace Alsanor.Hex4 {
	public class InitBoardItemStack : Command {

        public InitBoardItemStack() {
        }

        [Inject]
        public int index { get; set; }

        [Inject]
        public IDictionary<LayerId, Entity> entities { get; set; }

        [Inject]
        public bool isVisible { get; set; }

        [Inject]
        public IBoard board { get; set; }

        [Inject]
        public ILevel level { get; set; }

        [Inject]
        public InitItemSignal initItem { get; set; }

        [Inject]
        public IItemFactory itemFactory { get; set; }
        [Inject]
        public ILevelList levellist { get; set; }
        public override void Execute() {
            AddField(entities[LayerId.Fields]);
            AddItem(entities[LayerId.Items]);
            AddCover(entities[LayerId.Covers]);
        }

        private void AddField(Entity item) {
            var itemType = isVisible ? GetItemType("fields") : "-";
            itemFactory.InitField(item, itemType, index, true);
        }

        /// <summary>
        /// A visible "*" cell is recorded in allNormalGemIndices. When the first gold box is opened
        /// and no treasure box has been placed yet, the first "t" or "p" item becomes "q" and
        /// raises the count, so later cells keep their own type.
        /// </summary>
        private void AddItem(Entity item) {
            var itemType = isVisible ? GetItemType("items") : "+";
            if(isVisible && itemType == "*") board.allNormalGemIndices.Add(index);

            bool opendFirstGoldBox = ModelInstance.Instance.acitivtyConfigService.isOpendFirstGoldBox && levellist.initTreasureBoxCount == 0;
            if(opendFirstGoldBox){
                if (itemType == "t" || itemType == "p") {
                    itemType = "q";
                    ++levellist.initTreasureBoxCount;
                };
            }
            initItem.Dispatch(item, itemType, index, new InitItemOptionsVO{
                    initFromLevelData = true
                });
        }

        private void AddCover(Entity item) {
            var itemType = isVisible ? GetItemType("covers", "-") : "-";
            itemFactory.InitCover(item, itemType, index, true);
        }

        /// <summary>
        /// Reads the level's "types" entry at this cell's column and at its row shifted by
        /// scrollOffset. It returns defValue, null unless given, when the level has no entry.
        /// </summary>
        private string GetItemType(string layerId, string defValue = null) {
            var gridPosX = board.GetGridX(index);
            var gridPosY = board.GetGridY(index) + board.scrollOffset;

            return level.GetFromLayer(layerId, "types", gridPosX, gridPosY) ?? defValue;
        }
	}
}
