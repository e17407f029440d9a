/*
 * Displays one notice row. Init shows the title, a subtitle shortened for the list, and the start
 * date as month/day, then RefreshState shows the "new" marker for notices that started less than
 * three days ago and always hides openNode.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    using System;
    public class NoticeItem : MonoBehaviour
    {
        private const int MAX_LEN = 50;

        public UILabel titleLabel;
        public UILabel descLabel;
        public UILabel dateLabel;

        public GameObject openNode;
        public GameObject newNode;

        [HideInInspector]
        public INotice noticeData;


        public void Clear()
        {
            this.noticeData = null;
        }

        public void Init(INotice data,string common_text)
        {
            noticeData = data;
            titleLabel.text = data.title;
            string subTitle = data.subtitle;
            // An empty subtitle is replaced by common_text. One longer than 50 characters is cut
            // to its first 50 characters plus " ....": a 60-character subtitle shows 50 characters
            // and the suffix.
            if (string.IsNullOrEmpty(subTitle))
            {
                descLabel.text = common_text;
            }else if (subTitle.Length > MAX_LEN)
            {
                descLabel.text = subTitle.Substring(0, MAX_LEN) + " ....";
            }
            else
            {
                descLabel.text = subTitle;
            }
            dateLabel.text = data.start_time.ToString("M/d");

            RefreshState();
        }

        public void RefreshState()
        {
            TimeSpan currentTimeSpan = DateTime.Now - noticeData.start_time;

            // Example: a notice started 2.5 days ago is marked new, and one started 3 days ago is
            // not. A start time in the future gives a negative span, so it also counts as new.
            bool newLabelActive = currentTimeSpan.TotalDays < 3;

            newNode.SetActive(newLabelActive);

            openNode.SetActive(false);
           
        }
    }
}
