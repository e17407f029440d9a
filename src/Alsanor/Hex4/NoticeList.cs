/*
 * Builds the notice list from server JSON in UpdateByServerDate. Each entry is parsed, then
 * dropped if its platform value is 2, its language differs from the current font language, or the
 * app version is outside its range. Its pop-up flag is cleared when it is outside its time window
 * or was recently skipped. The remaining notices get localized texts and are sorted by order,
 * while pop_up and unlock_level summarize the ones still set to pop up. CheckByLevel then fills
 * noticeDic from that list, and GetAvailableNotice reads noticeDic, so it is empty until
 * CheckByLevel runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Hex4
{
    public class NoticeList : IUpdateable, INoticeList
    {
        /// <summary>
        /// Only CheckByLevel fills this dictionary, while only UpdateByServerDate fills
        /// _noticeList.
        /// </summary>
        private Dictionary<int, INotice> _noticeDic = new Dictionary<int, INotice>();
        private List<INotice> _noticeList = new List<INotice>();
        private List<int> _skipList = new List<int>();
        public NoticeList() : base()
        {
        }

        #region INoticeList implementation

        public INotice showNotice { get; set; }
        public ILocalizationService localizationService { get; set; }
        public bool pop_up { get; set; }
        public int unlock_level { get; set; }

        public Dictionary<int, INotice> noticeDic
        {
            get{ return _noticeDic; }
        }

        public List<int> skipList
        {
            get{ return _skipList;}
        }

        /// <summary>
        /// Copies the dictionary's values into a new list, so the result follows dictionary
        /// enumeration and not the sorted order of _noticeList.
        /// </summary>
        public List<INotice> GetAvailableNotice()
        {
            List<INotice> tmpList = new List<INotice>();
            foreach (var item in _noticeDic)
            {
                tmpList.Add(item.Value);
            }

            return tmpList;
        }

        /// <summary>
        /// Filters the already sorted list, so the result stays in ascending order.
        /// </summary>
        public List<INotice> GetNoticeList(int maxLevel)
        {
            List<INotice> tmpList = new List<INotice>();
            foreach (INotice item in _noticeList)
            {
                if (item.unlock_level <= maxLevel)
                    tmpList.Add(item);
            }

            return tmpList;
        }

        #endregion

        /// <summary>
        /// The stored preference holds comma-separated pairs of a binary-encoded DateTime and a
        /// notice ID. An ID is kept when its date is within settings.skipNoticeTime minutes of now,
        /// in either direction. Example: saved 10 minutes ago with skipNoticeTime 30 gives 10 &lt;
        /// 30, so the ID is skipped.
        /// </summary>
        private void LoadSkipList()
        {
            _skipList.Clear();

            string skipNoticeStr = PlayerPrefs.GetString("POPUP_NOTICE_2", string.Empty);
            if (skipNoticeStr == string.Empty)
                return;

            string[] skipNoticeInfoStr = skipNoticeStr.Split(",");

            DateTime nowDate = ModelInstance.Instance.pitayaService.nowDate;

            try
            {
                for (int i = 0; i < skipNoticeInfoStr.Length; i++)
                {
                    DateTime date = DateTime.FromBinary(skipNoticeInfoStr[i].ToLong());
                    // ++i consumes the ID and moves the loop past the whole pair. With an odd
                    // element count this index runs past the array, and the catch below handles
                    // that.
                    int id = skipNoticeInfoStr[++i].ToInt();
                    if (Math.Abs((nowDate - date).TotalMinutes) < ModelInstance.Instance.settings.skipNoticeTime)
                    {
                        _skipList.Add(id);
                    }
                }
            }
            catch (Exception e)
            {
                // Any parse failure throws away every entry, not just the bad pair.
                _skipList.Clear();
                Debug.LogError("LoadSkipList error: msg=" + e);
            }
        }

        /// <summary>
        /// Compares numerically part by part and returns the first nonzero difference. Example:
        /// "1.10.0" against "1.9.3" gives 10-9=1, so the first is higher. Arrays of different
        /// lengths return -1, and non-numeric parts make Int32.Parse throw.
        /// </summary>
        private int CompareVersion(string[] verA, string[] verB)
        {
            int ret = 0;
            if (verA.Length != verB.Length)
                return -1;
            for (int i = 0; i < verA.Length; i++)
            {
                ret = System.Int32.Parse(verA[i]) - System.Int32.Parse(verB[i]);
                if (ret != 0)
                {
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// An empty bound is not checked, and both bounds are inclusive. A bound with a different
        /// part count from the app version yields -1, which fails the minimum check but passes the
        /// maximum check.
        /// </summary>
        private bool IsVersionAvailable(string minVertion, string maxVertion)
        {
            string [] appVersion = BuildEnvironmentConfig.current.appVersion.Split('.');
            if(!string.IsNullOrEmpty(minVertion) && CompareVersion(appVersion, minVertion.Split('.')) < 0)
            {
                return false;
            }

            if(!string.IsNullOrEmpty(maxVertion) && CompareVersion(appVersion, maxVertion.Split('.')) > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the dictionary from scratch, so notices above maxLevel from an earlier call are
        /// dropped.
        /// </summary>
        public void CheckByLevel(int maxLevel)
        {
            _noticeDic.Clear();
            foreach (INotice noticeInfo in _noticeList)
            {
                if(noticeInfo.unlock_level <= maxLevel)
                    _noticeDic[noticeInfo.id] = noticeInfo;
            }
        }

        #region IUpdateable implementation
        /// <summary>
        /// Update the specified data.
        /// </summary>
        /// <param name="data">Data.</param>
        public void Update (Alsanor.Foundation.Json.JSONNode data)
        {
        }

        public void UpdateByServerDate (Alsanor.Foundation.Json.JSONNode data, DateTime serverDateNow)
        {
            string lang = LocalFontContainer.Instance.language;

            // All state is reset and the skip list is reloaded before parsing, so a failure below
            // leaves no data from the previous call.
            showNotice = null;
            LoadSkipList ();

            pop_up = false;
            // Starts at 999 so that the first pop-up notice with a lower level replaces it; it
            // ends as the lowest unlock level among pop-up notices.
            unlock_level = 999;
            _noticeDic.Clear ();
            _noticeList.Clear();

            try 
            {
                Alsanor.Foundation.Json.JSONArray NoticeListArray = data.GetCollection("content");
                foreach (Alsanor.Foundation.Json.JSONNode noticeData in NoticeListArray) 
                {
                    INotice noticeInfo = new Notice ();
                    noticeInfo.Update (noticeData);

                    if (noticeInfo.platform == 2)
                        continue;

                    if (!string.IsNullOrEmpty (noticeInfo.lang) && noticeInfo.lang != lang)
                        continue;

                    if(!IsVersionAvailable(noticeInfo.version_min, noticeInfo.version_max))
                        continue;

                    if (noticeInfo.pop_up)
                    {
                        //检查数据时间是否可以显示这条公告 或不需要跳过该ID
                        if(noticeInfo.start_time > serverDateNow || noticeInfo.over_time < serverDateNow || _skipList.Contains(noticeInfo.id))
                        {
                            // The notice stays in the list; only its pop-up is suppressed.
                            noticeInfo.pop_up = false;
                        }
                    }

                    if (noticeInfo.pop_up && unlock_level > noticeInfo.unlock_level)
                        unlock_level = noticeInfo.unlock_level;
                    // Becomes true if any kept notice still pops up.
                    pop_up |= noticeInfo.pop_up;

                    // The text fields are overwritten with the localized text, so afterwards the
                    // object holds display text and not the original keys. A null
                    // localizationService throws here, and the catch below logs it.
                    noticeInfo.title = localizationService.GetText (noticeInfo.title);
                    noticeInfo.subtitle = localizationService.GetText (noticeInfo.subtitle);
                    noticeInfo.content = localizationService.GetText (noticeInfo.content);
                    _noticeList.Add(noticeInfo);
                }

                //排序
                var noticeOrderList = _noticeList.OrderBy(items => items.order);
                // OrderBy is a stable sort, so notices with equal order keep their server order.
                _noticeList = noticeOrderList.ToList();
            } 
            catch (System.Exception) 
            {
                // The exception is swallowed, so _noticeList may be left partly filled and
                // unsorted.
                Debug.LogError ("Server Notice config error");
            }
        }
        #endregion
    }
}
