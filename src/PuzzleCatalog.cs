/*
 * One catalog entry of a puzzle book, filled by PuzzleBook.ShowCatalogBase with the page's title,
 * corner sprite, lock text, new badge and piece count.
 */
using Alsanor.Hex4;
using UnityEngine;

public class PuzzleCatalog : MonoBehaviour
{
    public GameObject normalNode;
    public GameObject clearNode;
    public UILabel goalLabel;
    public UISprite cornerSprite;
    public int pageIndex;
    public UILabel themeTitle;
    public GameObject newNode;
    private int currBook = -1;

    public void SetCurrLevel(bool isLock, IPuzzleMissionConfig missionConfig, int currBook, 
                             ILocalizationService localizationService, bool hasNew)
    {
        newNode.SetActive(hasNew);
        if (this.currBook != currBook)
        {
            // Sprite name comes from the combined page id, e.g. book 3 page 2 gives corner_32.
            cornerSprite.spriteName = "corner_" + (currBook * 10 + pageIndex);
            //主题名字
            themeTitle.text = localizationService.GetText(string.Format("mapcorner{0}_{1}", currBook, pageIndex));
        }
        // Lock text overrides the title: a zero maxLevel shows ??, and a lock in a book below 50
        // shows the required minLevel.
        if (missionConfig.maxLevel == 0)
        {
            themeTitle.text = localizationService.GetText("puzzle_mission_page_unlock_label", "??");
        }
        else if (isLock && currBook < 50)
        {
            themeTitle.text = localizationService.GetText("puzzle_mission_page_unlock_label", missionConfig.minLevel);
        }
    }
    
    public void SetGoal(int currGet, int total = 4)
    {
        if (clearNode == null || goalLabel == null)
        {
            return;
        }
        // A count at or above total counts as clear, so extra pieces still show the mark.
        // Otherwise the raw count is shown.
        if (currGet >= total)
        {
            clearNode.SetActive(true);
            goalLabel.gameObject.SetActive(false);
        }
        else
        {
            clearNode.SetActive(false);
            goalLabel.gameObject.SetActive(true);
            goalLabel.text = currGet.ToString();
        }
    }
}
