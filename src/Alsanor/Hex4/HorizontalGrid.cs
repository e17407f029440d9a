/*
 * Lays out cloned children in a row inside an NGUI scroll view and pages the view in fixed
 * 500-unit steps. AddChild places each clone one width further right and records it in the list
 * that GetChildren returns, and RemoveAllChild empties both the list and the transform. Button
 * visibility is recomputed on every FixedUpdate and after each page step, using the panel's clip
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class HorizontalGrid :MonoBehaviour{

        public int width;
        
        /// <summary>
        /// 显示Unit的数量
        /// </summary>
        public int showNum;

        public UIButton preBtn;
        public UIButton nextBtn;
        public UIScrollView scrollview;

        private List<GameObject> children = new List<GameObject>();
        public List<GameObject> GetChildren()
        {
            return children;
        }

      
      

        void FixedUpdate()
        {
            _updateButtonState();
        }


        public void OnPre()
        {
            scrollview.MoveRelative(new Vector3(500,0,0));
            _updateButtonState();
        }
        public void OnNext()
        {
            scrollview.MoveRelative(new Vector3(-500, 0, 0));
            _updateButtonState();
        }

        /// <summary>
        /// Paging buttons appear only when there are more children than showNum. The clip offset is
        /// divided by half the panel width and truncated: with a panel 1000 wide, an offset of 1000
        /// gives page 2 and 999 gives 1. Page 0 shows only next, page children.Count minus showNum
        /// (3 for 8 children and showNum 5) shows only previous, and any other page shows both.
        /// </summary>
        private void _updateButtonState()
        {

            //当Child个数大于可显示的个数，出现预览／下一页效果
            if (children != null && children.Count > showNum)
            {
                Vector2 offset = scrollview.panel.clipOffset;
                float w = scrollview.panel.width/2f;

                float cu = offset.x/w;

                int cc = (int) cu;
                if (cc == 0)
                {
                    preBtn.gameObject.SetActive(false);
                    nextBtn.gameObject.SetActive(true);
                }
                else if (cc == children.Count - showNum)
                {
                    preBtn.gameObject.SetActive(true);
                    nextBtn.gameObject.SetActive(false);
                }
                else
                {
                    preBtn.gameObject.SetActive(true);
                    nextBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                preBtn.gameObject.SetActive(false);
                nextBtn.gameObject.SetActive(false);
            }
        }



        public GameObject AddChild(GameObject child,string name)
        {
            GameObject childGameObject = UnityEngine.GameObject.Instantiate(child) as GameObject;
            childGameObject.transform.SetParent(transform);
            // The position uses the count taken before the add, so the first child sits at x = 0,
            // the second at width, and so on; every clone is scaled 1.2 on x and y.
            childGameObject.transform.localPosition = new Vector3(width * children.Count, 0, 0);
            childGameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            children.Add(childGameObject);
            childGameObject.name = name;
            childGameObject.SetActive(true);
            return childGameObject;
        }

        public void ReSetCenter()
        {
            scrollview.ResetPosition();
        }

        public void RemoveAllChild()
        {
            // Clears the list and destroys every child of this transform, including any that were
            // not added through AddChild.
            children.Clear();
            NGUITools.DestroyChildren(transform);
        }
    }
}
