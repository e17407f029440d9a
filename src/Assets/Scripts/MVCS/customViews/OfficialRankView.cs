/*
 * Builds a four-row ranking that sets the player's score against three fixed official accounts.
 * UpdateOfficialItems clears old rows and builds entries from the user model, the packaged scores
 * and settings. It sorts them by score from high to low, with the player placed first on ties. It
 * then clones one row per rank from a template and reports the player's 0-based rank through
 * onRangeComplete. OnClose raises onClose after a short delay if the UI lock allows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
	public class OfficialRankView : WireableView, IOfficialRankView
	{
		#region View properties and variables
		private string _titleText = string.Empty;
		/// <summary>
		/// The row loop reads scores[i] for i &lt; ShowCount, so there must be at least this many
		/// entries; exactly four are built.
		/// </summary>
		private const int ShowCount = 4;
		private List<OfficialRankListItemView> officialRankItemViews = new List<OfficialRankListItemView>();
		private List<OfficialRankItemData> scores = new List<OfficialRankItemData>();
		public GameObject OfficialRankPrefab;
		public UIGrid grid;
		public UILabel mLabelTitleType;
		#endregion

		#region Events
		public event Action onClose;

		public event Action<int> onRangeComplete;

		public string titleText { set { _titleText = value; } }
		#endregion

		#region UI Functions
		void Awake()
		{
			// The prefab is a template inside the view; it stays hidden and each clone is switched
			// on explicitly.
			OfficialRankPrefab.SetActive(false);

			for (int i = 0; i < officialRankItemViews.Count; i++)
			{
				officialRankItemViews[i].gameObject.SetActive(true);
			}
		}

		void Start()
		{
			grid.Reposition();
		}

		public void UpdateOfficialItems(OfficialRankData packages, int type, int playerScore, ILocalizationService localization, ISettings settings, bool showFlower)
		{
			// Destroys rows from any earlier call so repeated updates do not stack rows.
			NGUITools.DestroyChildren(grid.transform);
			Vector3 pos = Vector3.zero;
			Vector3 ListShift = new Vector3(0, -292);
			officialRankItemViews.Clear();
			scores.Clear();

			OfficialRankItemData chineseData = new OfficialRankItemData();
			// "player_id" marks the player's entry for the tie-break and for isPlayer below.
			chineseData.official_id = "player_id";
			chineseData.score = playerScore;
			chineseData.avatar = ModelInstance.Instance.user.head;
			chineseData.official_name = ModelInstance.Instance.user.userName;
			chineseData.banner = ModelInstance.Instance.user.currentBanner;
			scores.Add(chineseData);

			chineseData = new OfficialRankItemData();
			chineseData.official_id = "npc_id_1";
			chineseData.score = packages.score1;
			chineseData.avatar = 240;
			chineseData.official_name = settings.officalAccout1_name;
			chineseData.banner = settings.officialAccout1_bg;
			scores.Add(chineseData);

			chineseData = new OfficialRankItemData();
			chineseData.official_id = "npc_id_2";
			chineseData.score = packages.score2;
			chineseData.avatar = 241;
			chineseData.official_name = settings.officalAccout2_name;
			chineseData.banner = settings.officialAccout2_bg;
			scores.Add(chineseData);

			chineseData = new OfficialRankItemData();
			chineseData.official_id = "npc_id_3";
			chineseData.score = packages.score3;
			chineseData.avatar = 242;
			chineseData.official_name = settings.officialAccout_names[0];
			chineseData.banner = settings.officialAccouts_bg[0];
			scores.Add(chineseData);

			//从大到小排序
			for(int i = 0; i < scores.Count; i ++)
			{
				// Bubble sort with one pass per entry. It swaps when the left score is lower, or
				// when the scores tie and the right entry is the player. Trace [NPC 50, player 50,
				// NPC 70]: the first pass gives [player 50, NPC 70, NPC 50] and the second gives
				// [NPC 70, player 50, NPC 50].
				for(int t = 0; t < scores.Count - 1; t ++)
				{
					if (scores[t].score < scores[t + 1].score
					    || (scores[t].score == scores[t + 1].score && scores[t + 1].official_id == "player_id"))
					{
						OfficialRankItemData tempdata = scores[t];
						scores[t] = scores[t + 1];
						scores[t + 1] = tempdata;
					}
				}
			}
			// All four entries are shown, so the player's row always sets this.
			int myIndex = 0;
			for (int i=0;i < ShowCount;++i)
			{
				OfficialRankListItemView item = NGUITools.AddChild(grid.gameObject, OfficialRankPrefab).GetComponent<OfficialRankListItemView>();
				item.gameObject.SetActive(true);
				officialRankItemViews.Add(item);
				string ranktype = string.Empty;
				string rankTitleType = string.Empty;
				// The type selects only localization keys and is the same for every row. Any value
				// outside 1–5 leaves both keys empty.
				switch (type )
				{
					case 1:
						ranktype = "Official_Checkpoint_Number";
						rankTitleType = "Official_RankingList_Checkpoint";
						break;
					case 2:
						ranktype = "Official_start_Number";
						rankTitleType = "Official_RankingList_start";
						break;
					case 3:
						ranktype = "Official_currency_Number";
						rankTitleType = "Official_RankingList_currency";
						break;
					case 4:
						ranktype = "Official_bomb_Number";
						rankTitleType = "Official_RankingList_bomb";
						break;
					case 5:
						ranktype = "Official_skill_Number";
						rankTitleType = "Official_RankingList_skill";
						break;
				}
				mLabelTitleType.text = localization.GetText(rankTitleType);

				bool isPlayer = scores[i].official_id.Equals("player_id");
				if (isPlayer == true)
				{
					myIndex = i;
				}
				item.UpdateRankItem(i, scores[i], ranktype, localization, isPlayer, showFlower);
				// Each row is named by its 1-based rank, e.g. the top row is "1".
				item.name = (i+1).ToString();
			}
			grid.Reposition();
			if (onRangeComplete != null)
			{
				// Receives the player's 0-based rank, e.g. 1 when the player is second.
				onRangeComplete(myIndex);
			}
		}

		public void OnClose()
		{
			// If the UI lock is refused the click is dropped; otherwise onClose runs after a 0.2
			// delay.
			if (!LockUI(0.4f))
			{
				return;
			}
			StartCoroutine(DelayInvoke(onClose, 0.2f));
		}
		#endregion
	}
}
