/*
 * Switches the HUD heart display between normal and infinite modes, rechecking every 30 frames.
 * While infinite hearts are active, it shows the remaining time and makes sure an
 * InfiniteHeartTickService is attached to the GlobalSinglton object.
 */
using System;
using UnityEngine;
using Alsanor.Hex4;

public class InfiniteHeartComponent_AppHUD : MonoBehaviour
{
    public UILabel remainTimeLabel;
    public GameObject infiniteHeartNode;
    public GameObject normalHeartNode;
    private float lastRealTimeFormStart = 0.0f;
    /// <summary>
    /// Counts frames, not seconds, so the refresh rate follows the frame rate: about twice a second
    /// at 60 fps.
    /// </summary>
    private int count = 30;

    private void OnEnable()
    {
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
            infiniteHeartNode.SetActive(true);
            normalHeartNode.SetActive(false);
            // Relies on GlobalSinglton.Instance having been set in its Start; the check keeps a
            // single tick service on that object.
            if (GlobalSinglton.Instance.gameObject.GetComponent<InfiniteHeartTickService>() == null)
            {
                GlobalSinglton.Instance.gameObject.AddComponent<InfiniteHeartTickService>();
            }
            remainTimeLabel.text = GetRemainTime();
        }
        else
        {
            infiniteHeartNode.SetActive(false);
            normalHeartNode.SetActive(true);
        }
    }

    private void Update()
    {
        count--;
        if (count <= 0)
        {
            count = 30;
            UpdateRemainTime();
        }
    }

    private string GetRemainTime()
    {
        DateTime dateTimeEnd = ModelInstance.Instance.user.GetInfiniteHeartEndDateTime();
        DateTime dateTimeStart = ModelInstance.Instance.user.GetInfiniteHeartStartDateTime();
        if (dateTimeEnd > dateTimeStart)
        {
            TimeSpan timeSpan = dateTimeEnd - dateTimeStart;
            // TotalHours is not capped at 24, so 26 hours 5 minutes shows as 26:05.
            var hours = (int)timeSpan.TotalHours;
            var minutes = timeSpan.Minutes;

            string hoursStr = hours < 10 ? "0" + hours.ToString() : hours.ToString();
            string minutesStr = minutes < 10 ? "0" + minutes.ToString() : minutes.ToString();
            string timeStr = hoursStr + ":" + minutesStr;
            return timeStr;

        }
        else
        {
            // When the end is not after the start, the stored time is reset with argument 0 and
            // 00:00 is shown.
            ModelInstance.Instance.user.SetInfiniteHeartStartDateTimeOrClear(0);
            return "00:00";
        }
    }
}
