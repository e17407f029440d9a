/*
 * Fills one row of the official ranking: a medal icon for the top ranks, the avatar, the name, a
 * localized score-type label and the score. The player's row gets a banner texture, and other rows
 * get a plain white background instead.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class OfficialRankListItemView : MonoBehaviour
	{
		public UISprite mSpritePlayerIcon;
		public UILabel mLabelPlayerName;
		public UILabel mLabelType;
		public UILabel mLabelScore;
		public GameObject mSpriteBgWhite;
		public UITexture bannerSprite;

		public GameObject mSpriteRankIcon1;
		public GameObject mSpriteRankIcon2;
		public GameObject mSpriteRankIcon3;
		public GameObject mSpriteRankIcon4;

		public GameObject mSpriteRankIcon1_1;
		public GameObject mSpriteRankIcon2_1;
		public GameObject mSpriteRankIcon3_1;
		public GameObject mSpriteRankIcon4_1;

		public UITable mTable;
		public int index { private get; set; }

		public void UpdateRankItem(int index, OfficialRankItemData data, string ranktype, ILocalizationService localization, bool isPlayer, bool showFlower)
		{
			string res = string.Empty;
			// Index 0–2 activates the flower or plain icon for that rank; index 3 always uses the
			// plain icon, and any other index shows none. Icons are only switched on, so each call
			// expects a fresh row with all icons off.
			switch (index)
			{
				case 0:
					if (showFlower)
					{
						mSpriteRankIcon1_1.SetActive(true);	
					}
					else
					{
						mSpriteRankIcon1.SetActive(true);
					}
					break;
				case 1: 
					if (showFlower)
					{
						mSpriteRankIcon2_1.SetActive(true);
					}
					else
					{
						mSpriteRankIcon2.SetActive(true);
					}
					break;
				case 2:
					if (showFlower)
					{
						mSpriteRankIcon3_1.SetActive(true);
					}
					else
					{
						mSpriteRankIcon3.SetActive(true);
					}
					break;
				case 3:
					mSpriteRankIcon4.SetActive(true);
					break;
			}
			// The avatar number is used directly as the sprite name.
			mSpritePlayerIcon.spriteName = data.avatar.ToString();
			mLabelPlayerName.text = data.official_name;
			mLabelType.text = localization.GetText(ranktype);
			mLabelScore.text = data.score.ToString();

			if(isPlayer)
			{
				// The banner texture is loaded from "RankBanner/" plus the entry's banner value.
				bannerSprite.mainTexture = shaco.ResourcesEx.LoadResourcesOrLocal<Texture>("RankBanner/"+ data.banner);
			}
			else
			{
				bannerSprite.gameObject.SetActive(false);
				mSpriteBgWhite.SetActive(true);
			}
			// Re-lays out the table after its contents have changed size.
			mTable.Reposition();
		}


	}
}
