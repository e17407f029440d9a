/*
 * Turns the tapped item into a special picked by the skill's third parameter and marks it
 * Activated, then creates a second item that becomes a colored special picked by the second
 * parameter. In the "r" case, the tapped item is not converted; a color collect runs instead. It
 * hits every item that shares the tapped item's color, shows a lightning effect from the tapped
 * item to those cells, and hits their neighbors. The spawned item is tagged as a companion
 * addition and carries a WaitForEndTurnToReplace whose replaceIndex is the tapped cell.
 */
using Entitas;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
  public class ActivateSkillAndSpawnColorBombCompanion : SkillPlaceSpecialCompanion
  {
    /// <summary>
    /// Values of the skill's param_2 that select which colored special the spawned item becomes;
    /// any other value leaves it as the empty item created before the switch.
    /// </summary>
    const int whiteBullet = 1;
    const int greenBomb = 2;
    const int yellowTri = 3;
    const int brownStar = 4;
    const int blueRain = 5;

    public ActivateSkillAndSpawnColorBombCompanion()
    {
    }

    [Inject]
    public IEntityCache entityCache { get; set; }

    [Inject]
    public HitAllLayersSignal hitAllLayers { get; set; }

    [Inject]
    public HitNeighborsSignal hitNeighbors { get; set; }

    [Inject]
    public ShowLightningBoltEffectSignal showLightningBoltEffectSignal { get; set; }

    /// <summary>
    /// Collects every item whose color matches the tapped item, hitting each one, then hits the
    /// neighbors of all matched cells in a single dispatch.
    /// </summary>
    void ActivateColorCollect(int activatedIndex)
		{
			// A tapped item without a color ends the collect here: no hits and no effect, and
			// skillType keeps the value InitSpecial set before its switch.
			if (!HasColor(activatedIndex)) {
				return;
			}
			// Overwrites the skillType that InitSpecial set just before the switch, so a colored
			// "r" activation reports ColorCollect.
			skillType = CompanionTypeId.ColorCollect;
			var targetItem = board.GetItemAt(LayerId.Items, activatedIndex);
			var returnColor = targetItem.GetComponent<ItemColor> (CId.ItemColor).id;
			List<int> returnIndics = new List<int> ();
			// The scan includes the tapped cell itself because it has the same color; for a Color2
			// tap at 6 with Color2 items at 2 and 9, returnIndics becomes [2, 6, 9] in board
			// order.
			for (var i = 0; i < board.count; i++) {
				var checkItem = board.GetItemAt (LayerId.Items, i);
				if (checkItem.HasComponent (CId.ItemColor)) {
					var colorComp = checkItem.GetComponent<ItemColor> (CId.ItemColor);
					if (returnColor == colorComp.id) {
						hitAllLayers.Dispatch(i, false);
						returnIndics.Add (i);
					}
				}
			}

			showLightningBoltEffectSignal.Dispatch(ItemEventId.ElectricBolt,targetItem, returnIndics, returnColor);
			hitNeighbors.Dispatch (returnIndics, false);
		}

		/// <summary>
		/// Reads all three skill parameters up front, but only param_2 and param_3 steer the code
		/// below.
		/// </summary>
		protected override void InitSpecial(Entity item, int index)
		{
      ISkill companionSkill = skillDic.getSkillByID(companion.skillID);
      int type = companionSkill.param_1;
      int color = companionSkill.param_2;
      string explosionType = companionSkill.param_3;

      skillType = CompanionTypeId.S_ActivateSkillAndSpawnColorBomb;

      // Every case except "r" re-initializes the tapped entity in place; unknown codes only log a
      // warning.
      switch (explosionType)
      {
        case "s": {
					itemFactory.InitBullet (item, index);
        } break;
        case "b": {
          itemFactory.InitSkillBomb (item, index);
        } break;
        case "Z": {
          itemFactory.InitBulletBomb (item, index);
        } break;
        case "S": {
					itemFactory.InitBulletStar (item, index);
        } break;
        case "r": {
					ActivateColorCollect (index);
        } break;
        default: {
          Debug.LogWarning("UnSupported explosion type: " + explosionType);
        } break;
      }
      
			// Added whatever case ran, including the warning case and a color collect that
			// returned early.
			item.AddComponent<Activated> (CId.Activated);

      // The new entity starts as an empty item at index 0; the color switch below re-initializes
      // it at GetMoveStartIndex().
      var newItem = entityCache.CreateEntity();
      itemFactory.InitEmptyItem(newItem, 0, LayerId.Items);

      switch (color)
      {
        case whiteBullet: {
          itemFactory.InitColorBulletWithSprite(newItem, GetMoveStartIndex(), ColorId.Color4, "bullet_color_blue_new");
        } break;
        case greenBomb: {
          itemFactory.InitColorBombWithSprite(newItem, GetMoveStartIndex(), ColorId.Color5, "bomb_color_green_new");
        } break;
        case yellowTri: {
          itemFactory.InitColorTribulletWithSprite(newItem, GetMoveStartIndex(), ColorId.Color3, "tribullet_color_yellow_new");
        } break;
        case brownStar: {
          itemFactory.InitColorStarWithSprite(newItem, GetMoveStartIndex(), ColorId.Color2, "star_color_red_new");
        } break;
        case blueRain: {
          itemFactory.InitColorRainbowWithSprite(newItem, GetMoveStartIndex(), ColorId.Color0, "rainbow_color_lightblue_new");
        } break;
      }

      // The tag and the replace component are added even when color matched no case.
      newItem.AddComponent(CId.Companion_Skill_Add);

      var wfetr = newItem.AddComponent<WaitForEndTurnToReplace>(CId.WaitForEndTurnToReplace);
      wfetr.replaceIndex = index;
    }
  }
}
