/*
 * Horizontal high-score strip. AddScore creates one item per entry inside the scroll view and
 * places it by its index, shifted so the item at centerOnIndex sits in view without scrolling past
 * either end. Clear destroys the items and resets the scroll position, so callers clear before
 * adding a fresh set. Clicks on items that can receive a send, and presses of the send-to-all
 * button, are forwarded as events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public class HighscoreView : MediatableView, IHighscoreView
    {
        private const float SCROLLVIEW_MARGIN = 30;
        private const float SCROLLVIEW_OFFSET = 8;
        private const float OFFSET_Y = 10;

        public UILabel title;
        public Hex4ScrollView scrollView;
        public UILabel buttonLabel;
        public UIWidget itemPrefab;
        public UIWidget button;
        public UIWidget noContentAvailable;
        public UISprite energySprite;
        public UISprite livesSprite;
        public event Action onSendToAll;
        public event Action<string> onItemClicked;

        List<HighscoreItemView> _items = new List<HighscoreItemView>();
        private float _itemOffsetX;
        public string thousandsSeparator {
            private get;
            set;
        }

        public string titleText
        {
            set
            {
                title.text = value;
            }
        }

        public string buttonText
        {
            set
            {
                buttonLabel.text = value;
            }
        }
        
        protected override void Awake()
        {
            var panel = scrollView.GetComponent<UIPanel>();
            if(panel != null)
            {
                // Half the panel width less the margin is the distance from the centre to the
                // furthest allowed item position. It stays 0 if the scroll view has no UIPanel.
                _itemOffsetX = panel.width / 2 - SCROLLVIEW_MARGIN;
            }
        }

        public void Clear()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                NGUITools.Destroy(item.gameObject);
            }
            _items.Clear();

            // Resets the horizontal scroll and the clip offset together, so new items start from
            // the unscrolled position.
            scrollView.transform.localPosition = new Vector3(0, scrollView.transform.localPosition.y, scrollView.transform.localPosition.z);
            scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        }

        public void AddScore(HighscoreItemData itemData, int centerOnIndex, int count)
        {
            var item = NGUITools.AddChild(scrollView.gameObject, itemPrefab.gameObject);
            var itemView = item.GetComponent<HighscoreItemView>();
            var dragView = itemView.GetComponent<UIDragScrollView>();
            dragView.scrollView = scrollView;
            itemView.Init(itemData, thousandsSeparator);

            // Only items that have a send type and an available send get a click handler.
            if (itemData.sendType != HighscoreItemData.FacebookSendType.None && itemData.sendAvailable)
            {
                itemView.onClick += OnItemClicked;
            }

            var widget = itemView.GetComponent<UIWidget>();
            // Worked example with items 100 wide and _itemOffsetX of 270. centerOnIndex 0 gives 0,
            // which the upper bound (-270 + 50) caps to -220, so item 0 lands at -212.
            // centerOnIndex 5 of 10 gives -500, which lies inside the lower bound (-1000 + 270 +
            // 50 = -680) and the upper bound of -220, so item 5 lands at 8.
            float centerOffset = -centerOnIndex * widget.width;

            // Don't scroll beyond boundaries
            centerOffset = Mathf.Max(centerOffset, (-count * widget.width) + _itemOffsetX + (widget.width / 2));
            // This bound is applied last, so when a short list makes the lower bound exceed the
            // upper one, the upper bound wins.
            centerOffset = Mathf.Min(centerOffset, -_itemOffsetX + (widget.width / 2));

            float positionX = widget.width * itemData.index + centerOffset + SCROLLVIEW_OFFSET;
            itemView.transform.localPosition = new Vector3(positionX, OFFSET_Y, 0);
            _items.Add(itemView);
        }

        public void SetContentAvailable(bool isContentAvailable, bool useEnergy, bool showSendToAllButton)
        {
            NGUITools.SetActive(scrollView.gameObject, isContentAvailable);
            NGUITools.SetActive(button.gameObject, showSendToAllButton);
            NGUITools.SetActive(noContentAvailable.gameObject, !isContentAvailable);
            // The energy and lives icons exclude each other, and both are hidden when there is no
            // content.
            NGUITools.SetActive(energySprite.gameObject, isContentAvailable && useEnergy);
            NGUITools.SetActive(livesSprite.gameObject, isContentAvailable && !useEnergy);
        }

        public void OnSendToAll()
        {
            if (onSendToAll != null)
            {
                onSendToAll();
            }
        }

        public void OnItemClicked(string id)
        {
            if (onItemClicked != null)
            {
                onItemClicked(id);
            }
        }
    }
}
