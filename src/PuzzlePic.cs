/*
 * One puzzle piece slot on a picture page. PuzzleBook.ShowPics calls SetPic for each slot, which
 * shows the mission goal and progress or a masked placeholder. It plays a reveal fade for pieces
 * still flagged new, and its return value tells the caller to save the user. TweenAlphaEnd
 * finishes the fade, and ShowTips and HideTips toggle the mission tip bubble.
 */
using Alsanor.Hex4;
using System.Collections.Generic;
using UnityEngine;

public class PuzzlePic : MonoBehaviour
{
    public GameObject emptyNode;
    public UILabel goalLabel;
    public UILabel progressLabel;
    public IPuzzleMissionConfig missionConfig;
    public int picId;  //图片的ID
    public GameObject tipNode;
    public UILabel tipLabel;
    public GameObject tipBt;
    public GameObject newNode;
    public GameObject shareHideNode;
    public TweenAlpha ta;
    /// <summary>
    /// Local copy of the user's new-piece ids, taken once and retaken only when it becomes empty.
    /// </summary>
    private IList<int> newList;
    private bool noTip; //条件达成后隐藏，动画结束后恢复

    public bool SetPic(IPuzzleMissionConfig missionConfig, int picId, bool isGet, 
                       bool hide, ILocalizationService localizationService, IUser user, ISettings settings, int bookindex)
    {
        bool isSaveUser = false;
        if (this.newList == null || this.newList.Count == 0)
        {
            this.newList = new List<int>(user.puzzleNew);
        }
        newNode.SetActive(false);
        this.picId = picId;
        this.missionConfig = missionConfig;
        // A mission with id 0, or one whose minLevel is above settings.maxLevel, is always masked.
        if (missionConfig.id == 0 || missionConfig.minLevel > settings.maxLevel)
        {
            hide = true;
        }
        // The tip button shows for unmasked pieces, and in books above 50 even when masked.
        tipBt.SetActive(!hide || bookindex > 50);
        emptyNode.gameObject.SetActive(true);
        // Each call restarts from the covered state: fade reset and stopped, empty node shown,
        // tips allowed.
        ta.ResetToBeginning();
        ta.enabled = false;
        noTip = false;
        if (hide && bookindex < 50)
        {
            goalLabel.text = "????";
            progressLabel.text = string.Empty;
        }
        else
        {
            goalLabel.text = localizationService.GetText(missionConfig.desc, missionConfig.goalPara1);

            // The item lock holds unless the user owns at least one listed item, and an empty list
            // means no lock. The mini-game lock below follows the same rule.
            bool isLock = true;
            bool isLock2 = true;
            if (missionConfig.items.Count > 0)//有解锁道具
            {
                List<int> items = user.gachaData.GetAllItems();
                for (int i = 0; i < missionConfig.items.Count; i++)
                {
                    if (items.Contains(missionConfig.items[i]))
                    {
                        isLock = false;
                        break;
                    }
                }
            }
            else
            {
                isLock = false;
            }
            
            if (missionConfig.mini.Count > 0)
            {
                List<int> minis = user.miniLevelData.GetAllMini();
                for (int i = 0; i < missionConfig.mini.Count; i++)
                {
                    if (minis.Contains(missionConfig.mini[i]))
                    {
                        isLock2 = false;
                        break;
                    }
                }
            }
            else
            {
                isLock2 = false;
            }
            
            if (missionConfig.tips != null)
            { 
                this.tipLabel.text = localizationService.GetText(missionConfig.tips);
            }
            // Item lock text wins over mini-game lock text. Progress and the reveal happen only
            // when both locks are off.
            if(isLock)
            {
                progressLabel.text = localizationService.GetText("puzzle_tip_no_item");
            }
            else if (isLock2)//没有开启小游戏
            {
                progressLabel.text = localizationService.GetText("puzzle_tip_no_mini");
            }
            else
            {
                int progress = user.missionData.GetMissionData(missionConfig.id);

                // countType 1 shows the count alone; other types show progress against goalPara1.
                if (missionConfig.countType == 1)
                { 
                    progressLabel.text = localizationService.GetText("puzzle_mission_ui_progress_onetime", progress);
                }
                else
                { 
                    //打印20/20
                    progressLabel.text = localizationService.GetText("puzzle_mission_ui_progress_total", progress, missionConfig.goalPara1);
                }
                //拼图获得之后的动画
                if (isGet)
                {
                    // An obtained piece still in the new list fades in once and is removed from
                    // both lists, and noTip blocks its tip until the next SetPic. An obtained
                    // piece not in the list simply drops its cover.
                    if (this.newList.Contains(picId))
                    {
                        noTip = true;
                        ta.enabled = true;
                        ta.Play();
                        this.newList.Remove(picId);
                        user.RemovePuzzleNew(picId);
                        isSaveUser = true;
                    }
                     else
                    {
                        emptyNode.gameObject.SetActive(false);
                    }
                }
            }
            
        }
        HideTips();
        return isSaveUser;
    }

    /// <summary>
    /// Fade-finish callback: stops the tween and uncovers the piece.
    /// </summary>
    public void TweenAlphaEnd()
    {
        ta.enabled = false;
        emptyNode.gameObject.SetActive(false);
    }
    
    public void ShowTips()
    {
        if (noTip)
        {
            return;
        }
        tipNode.SetActive(true);
    }
    
    public void HideTips()
    {
        tipNode.SetActive(false);
    }

    public void ShareHide(bool hide)
    {
        if(shareHideNode != null)
        {
            shareHideNode.SetActive(!hide);
        }
    }
    
    /// <summary>
    /// Drops the piece from the local new list only; the user's flags are unchanged.
    /// </summary>
    public void RemoveNew()
    {
        if (newList != null)
        {
            this.newList.Remove(picId);
        }
        newNode.SetActive(false);
    }
}
