using System;
using System.Collections;
using System.Collections.Generic;
using Entitas;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    // The app's UIAnimation object (AppContextView.uiAnimationView, mediated by UIAnimationMediator_UGUI): at a
    // level's start each buff that acts on a board item flies its item, named after the buff's icon, from here
    // to that item's place on the board over flyTime seconds, and onInitItem tells the item and the buff when
    // it is there: a bomb placed at the start (INIT_BOMB) on a random normal gem, the boss stunned or damaged
    // (BOSS_STUNNED_AT_START, BOSS_DAMAGE_AT_START) on the boss. The other buffs fly on the UIAnimation screen.
    public class UIAnimationView_UGUI : MediatableView, IUIAnimation_UGUI
    {
        public event Action<Entity, int> onInitItem;

        public float flyTime = 0.6f;

        public void InitItems(List<int> buffIDs, List<string> itemIcons, IBuffDic buffDic, IBoard board)
        {
            for (int i = 0; i < buffIDs.Count; i++)
            {
                Entity target = GetTarget((BuffTypeID)buffDic.getBuffById(buffIDs[i]).buff_type, board);
                if (target != null)
                {
                    StartCoroutine(FlyItem(itemIcons[i], target, buffIDs[i], board));
                }
            }
        }

        private Entity GetTarget(BuffTypeID buffType, IBoard board)
        {
            switch (buffType)
            {
                case BuffTypeID.INIT_BOMB:
                    foreach (Entity item in board.FindRandomItemWithComponent(LayerId.Items, 1).Values)
                    {
                        return item;
                    }
                    return null;
                case BuffTypeID.BOSS_STUNNED_AT_START:
                case BuffTypeID.BOSS_DAMAGE_AT_START:
                    return board.FindFirstItemWithComponent(LayerId.Items, CId.BossPivot);
            }
            return null;
        }

        private IEnumerator FlyItem(string icon, Entity target, int buffID, IBoard board)
        {
            GameObject item = new GameObject(icon);
            item.transform.SetParent(transform, false);
            BoardPosition position = target.GetComponent<BoardPosition>(CId.BoardPosition);
            Vector3 from = item.transform.localPosition;
            Vector3 to = board.GetScreenPos(position.index);
            float f = 0f;
            while (f < 1f)
            {
                yield return null;
                f = Mathf.Min(1f, f + Time.deltaTime / flyTime);
                item.transform.localPosition = Vector3.Lerp(from, to, f);
            }
            Destroy(item);
            onInitItem(target, buffID);
        }
    }
}
