/*
 * Shows infiniteHeartNode when the user has infinite hearts or the current level falls in an
 * activity's free-energy range, and points the child LocalizationLabel at the matching key. The
 * check runs on enable and then every 30 frames.
 */
using UnityEngine;
using Alsanor.Hex4;

public class InfiniteHeartComponent_PreStart : MonoBehaviour
{
    public GameObject infiniteHeartNode;
    public static string InfiniteHeart = "infinite_heat_key";
    public static string ActivityFreeHeart = "event_onigili_free";
    private LocalizationLabel mLabel;
    private int count = 30;

    private void OnEnable()
    {       
        mLabel = GetComponentInChildren<LocalizationLabel>();
        UpdateRemainTime();
    }

    private void UpdateRemainTime()
    {
        if (ModelInstance.Instance.user == null)
        {
            return;
        }
        if (ModelInstance.Instance.user.HasInfiniteHeart())
        {
            // Only the key changes here; the shown text follows once LocalizationLabel reads
            // label_key again in OnEnable or RefreshLabel.
            if (mLabel != null)
                mLabel.label_key = InfiniteHeart;

            infiniteHeartNode.SetActive(true);
        }
        else if(GetFreeEneryStatus())
        {
            if (mLabel != null)
                mLabel.label_key = ActivityFreeHeart;
            infiniteHeartNode.SetActive(true);
        }
        else
        {
            infiniteHeartNode.SetActive(false);
        }
    }

    private void Update()
    {
        count--;

        if (count <= 0)
        {  
            UpdateRemainTime();
            count = 30;
        }
    }
    //read free array from acitivity
    private bool GetFreeEneryStatus()
    {
        int currentLevel = ModelInstance.Instance.levelListService.level.levelNum;
        bool isInLevelRange = false;
        // Ranges are checked only while freeEnergy is on. Each pair is an inclusive level range,
        // so with pair (10, 20) both level 10 and level 20 qualify.
        if (ModelInstance.Instance.acitivtyConfigService.freeEnergy)
        {
            foreach (var arrary in ModelInstance.Instance.acitivtyConfigService.freeEnergyLevelPairs)
            {
                if (currentLevel >= arrary.Key && currentLevel <= arrary.Value)
                {
                    isInLevelRange = true;
                    break;
                }
            }
        }
        return isInLevelRange;
            
    }
   
}
