/*
 * Credits a registered item to the objectives. Its type is added with the registered amount. The
 * victory view's event-shop currency count grows when an event is active and the type matches the
 * currency type. A colored item adds one to its color objective and to the per-move color count.
 * The request component is then removed.
 */
using Entitas;
using UnityEngine;


namespace Alsanor.Hex4
{
	public class RegisterObjectivesSystem : Hex4System
	{
		[Inject]
		public IObjectives objectives {get; set;}
		
        [Inject]
        public IActivityConfig activityConfig { get; set; }  // 活动配置
        [Inject]
        public IUIState uiState {get;set;}   // 二阶段界面
		
		protected override int[] GetTypeIds()
		{			
			return new int[]{ CId.RegisterObjective, CId.ItemType };
		}

		protected override void Process(Entity item)
		{
			RegisterObjective registerObjective = item.GetComponent<RegisterObjective>(CId.RegisterObjective);
			
			ItemType itemType = item.GetComponent<ItemType>(CId.ItemType);
			objectives.AddType(itemType.id, registerObjective.amount);

            //活动是否开启
            //还要判断任务类型 是不是货币类型
            if (activityConfig.eventShopEventID > 0 && activityConfig.eventShopCurrencyType==itemType.id)
            {
                // Negative amounts count as 0 for the currency total, so -2 adds nothing, while
                // AddType above still received the raw amount.
                int aa = registerObjective.amount <= 0 ? 0 : registerObjective.amount;
                //考虑数据异常的情况
             
                uiState.victoryView.eventCurreyCount += aa;
            }
         
            
			// ItemColor
			if (item.HasComponent(CId.ItemColor))
			{
				ItemColor itemColor = item.GetComponent<ItemColor>(CId.ItemColor);
				objectives.AddColor(itemColor.id, 1);
                uiState.victoryView.AddColorCountByOneMove(itemColor.id, 1);

			}
			
			item.RemoveComponent(CId.RegisterObjective);
		}
	}
}
