/*
 * Shows a level's objectives as a row of ObjectiveViewStage icons, or as a single boss progress
 * bar when the only objective is a boss. InitIcons brings the icon row in line with each new
 * progress snapshot. It first marks every existing icon as unused. AddOrUpdateIcon then reuses the
 * icon whose sprite set FindIcon matches, or creates a new one, and takes it off the unused list.
 * Whatever stays unused is destroyed, and the row is recentred. The two lists are shared state, so
 * the removal and layout steps must follow the update pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class ObjectiveCollectionView_New : MonoBehaviour
    {
        public GameObject objectiveIconPrefab;

        /// <summary>
        /// Gap chosen by how many icons are shown. Entry n is used for n icons, counts at or past
        /// the end use the last entry, and an empty array falls back to 30.
        /// </summary>
        public float[] distanceBetweenIcons;
        
        public BossProgressView bossProgressView;
        public bool showObjectiveFailedIcon;

        /// <summary>
        /// Uniform scale applied to every icon and to the widths and gaps used in layout.
        /// </summary>
        const float SCALE = 0.8f;

        private List<ObjectiveViewStage> objectivesToDisplay = new List<ObjectiveViewStage>();

        private List<ObjectiveViewStage> unusedObjectives = new List<ObjectiveViewStage>();

        public void InitIcons(IList<ObjectiveProgress> progress, bool animate = false)
        {
            // Every current icon starts as unused; icons that still match an objective are taken
            // off this list during the update pass.
            unusedObjectives.Clear();
            unusedObjectives.AddRange(objectivesToDisplay);
            
			// A sole boss objective replaces the icon row. No icon is updated in this branch, so
			// every existing icon stays unused and is destroyed afterwards.
			if (bossProgressView != null && progress.Count == 1 && progress[0].isBossObjective)
			{
                NGUITools.SetActive(bossProgressView.gameObject, true);
                bossProgressView.UpdateProgress(progress[0]);
			}
			else
			{
				if (bossProgressView != null)
				{
                    NGUITools.SetActive(bossProgressView.gameObject, false);
				}
                foreach (ObjectiveProgress p in progress)
				{
                    // The number shown is what is still left to collect, e.g. target 20 and
                    // collected 12 gives 8. Boss and hide-label objectives keep the icon but
                    // suppress the number.
                    AddOrUpdateIcon(p.objectives, p.target - p.collected, animate, p.isComplete, p.isBossObjective || p.isHideLabel);
                }
			}

            RemoveUnusedObjectives();
            LayoutObjectiveIcons();
        }

        private void RemoveUnusedObjectives()
        {
            for (int i = 0; i < unusedObjectives.Count; i++)
            {
                ObjectiveViewStage view = unusedObjectives[i];
                Destroy(view.gameObject);
				objectivesToDisplay.Remove (view);
            }
            unusedObjectives.Clear();
        }

        private void AddOrUpdateIcon(IList<string> icons, int value, bool animate, bool objectiveReached, bool hideLabel = false)
        {
            // Icons are matched by their sprite set, so an objective keeps its icon across updates
            // and only an unseen sprite set creates a new child from the prefab.
            ObjectiveViewStage view = FindIcon(icons);
            if (view == null)
            {
                GameObject iconGO = NGUITools.AddChild(gameObject, objectiveIconPrefab);
                view = iconGO.GetComponent<ObjectiveViewStage>();
                // SetSprites runs only when the icon is created, since it widens the widget
                // relative to its current width.
                view.SetSprites(icons);
                objectivesToDisplay.Add(view);
            }

            // Must run before SetValue, because the shake compares the new value with the target
            // still stored from the previous update.
            view.PlayObjectiveAnimation (value);
			view.SetValue(value, animate, hideLabel);

            view.SetCheckmarkVisible(objectiveReached);
            // The failed marker appears only when the inspector flag is set and the objective is
            // not reached.
            view.SetObjectiveFailedVisible(showObjectiveFailedIcon && !objectiveReached);

            // Marks this icon as still in use so RemoveUnusedObjectives keeps it.
            unusedObjectives.Remove(view);
        }

        /// <summary>
        /// check if sprites for the given icons are already displaied
        /// </summary>
        private ObjectiveViewStage FindIcon(IList<string> icons)
        {
            for (int i = 0, objLenght = objectivesToDisplay.Count; i < objLenght; i++)
            {
                var view = objectivesToDisplay[i];
                bool same = true;
                // Order-insensitive match: the counts must be equal, and each sprite of the
                // existing icon must appear in the requested list.
                if (view.spriteNames.Count == icons.Count)
                {
                    for (int j = 0; j < view.spriteNames.Count; j++)
                    {
                        string spriteName = view.spriteNames[j];
                        if (!icons.Contains(spriteName))
                        {
                            same = false;
                            break;
                        }
                    }
                }
                else
                {
                    same = false;
                }
                if (same)
                {
                    return view;
                }
            }
            return null;
        }
        

        private void LayoutObjectiveIcons()
        {
            float distanceBetweenIcon = objectivesToDisplay.Count >= distanceBetweenIcons.Length ? (distanceBetweenIcons.Length > 0 ? distanceBetweenIcons[distanceBetweenIcons.Length - 1] : 30) : distanceBetweenIcons[objectivesToDisplay.Count];

            float totalWidth = -distanceBetweenIcon;

            float scale = SCALE;
            // Sums scaled sprite widths and scaled gaps; the running x then starts at minus half
            // of this total so the row is centred on this object's origin.
            for (int i = 0; i < objectivesToDisplay.Count; i++)
            {
                ObjectiveViewStage view = objectivesToDisplay[i];
                UISprite sprite = view.GetComponent<UISprite>();
                totalWidth += (sprite.width * scale) + distanceBetweenIcon * scale;
            }

            float xPos = -(totalWidth / 2);
            for (int i = 0; i < objectivesToDisplay.Count; i++)
            {
                ObjectiveViewStage view = objectivesToDisplay[i];
                UISprite sprite = view.GetComponent<UISprite>();

                var p = sprite.transform.localPosition;
                // Each icon is placed by its centre, half its scaled width past the running left
                // edge.
                p.x = (xPos + sprite.width * scale / 2);
                sprite.transform.localPosition = p;
                xPos += (sprite.width * scale) + distanceBetweenIcon * scale;

                // The scale is set after positioning, and positions already use widths multiplied
                // by it.
                view.transform.localScale = new Vector3(scale, scale, 1f);
            }
        }
    }
}
