/*
 * Cover tile for one book in the puzzle view. Awake wires the child button to call OpenBook on the
 * scene's PuzzleView with this cover as the argument. The view then calls SetCurrLevel and SetGoal
 * to set the lock state, badges and progress.
 */
using Alsanor.Hex4;
using UnityEngine;

public class PuzzleBookCover : MonoBehaviour
{
    public GameObject normalNode;
    public GameObject emptyNode;
    public GameObject clearNode;
    public UILabel goalLabel;
    public int bookIndex;
    public GameObject newNode;
    public GameObject shareGiftTip;
    
    private PuzzleView puzzleView;
    
    private void Awake()
    {
        puzzleView = FindObjectOfType<PuzzleView>();
        // NGUI delegate bound by method name. The cover is its first parameter, so OpenBook
        // receives the tapped cover.
        EventDelegate method = new EventDelegate(puzzleView, "OpenBook");
        method.parameters[0] = new EventDelegate.Parameter(this);
        UIButton btn = GetComponentInChildren<UIButton>();
        if (btn == null)
        {
            return;
        }
        GetComponentInChildren<UIButton>().onClick.Add(method);
    }

    public void SetCurrLevel(int currLevel, bool hasNew, bool hasShareGift, bool isVisible)
    {
        this.newNode.SetActive(hasNew);
        // The new badge takes precedence over the share-gift tip.
        this.shareGiftTip.SetActive(!hasNew && hasShareGift);
        // Unlocked from level (bookIndex-1)*60, e.g. book 3 at 120, and always for books above 50.
        // An unlocked but invisible cover shows neither node.
        if (currLevel >= (bookIndex - 1) * 60 || bookIndex > 50)
        {
            if (isVisible)
            {
                normalNode.SetActive(true);
                emptyNode.SetActive(false);
            }
            else
            {
                normalNode.SetActive(false);
                emptyNode.SetActive(false);
            }
        }
        else
        {
            normalNode.SetActive(false);
            emptyNode.SetActive(true);
        }
    }
    
    public void SetGoal(int currGet, int total)
    {
        if (clearNode == null || goalLabel == null)
        {
            return;
        }
        // Only exact equality shows the clear mark. Otherwise the label shows an integer percent,
        // e.g. 7 of 20 gives 35%.
        if (currGet == total)
        {
            clearNode.SetActive(true);
            goalLabel.gameObject.SetActive(false);
        }
        else
        {
            clearNode.SetActive(false);
            goalLabel.gameObject.SetActive(true);
            //完成比例
            goalLabel.text = currGet * 100 / total + "%";
        }
    }
}
