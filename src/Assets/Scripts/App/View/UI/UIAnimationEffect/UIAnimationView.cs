using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    // The screen of the app's flying animations (UIAnimationScreen, mediated by UIAnimationMediator). At a
    // level's start it shows the level's objectives, then a copy of the buff item flies for each buff the player
    // took and onFlyItemDone names the buff when its item is there; a star reached in the level, the heart a
    // start takes, the banner at the level's end and the companion's head fly to their targets; a skill's
    // animation plays. A flight moves its object from its place to its target over flyTime seconds, then hides
    // it. Reset puts those back hidden; the buffs' items already on their way go on to arrive.
    public class UIAnimationView : MediatableView, IUIAnimation
    {
        public event Action OnClose;
        public event Action<int> onFlyItemDone;

        // the level's objectives at its start
        public GameObject objectivesPanel;
        public UILabel levelLabel;
        public ObjectiveCollectionView objectiveIcons;

        // a buff's item (the buff's icon and name): a copy of it flies to itemTarget for each buff
        public GameObject flyItem;
        public Transform itemTarget;

        // the n-th star reached flies to the n-th target
        public GameObject[] stars;
        public Transform[] starTargets;

        public GameObject heart;
        public Transform heartTarget;

        public GameObject banner;
        public Transform bannerTarget;

        public UISprite companionHead;
        public Transform companionHeadTarget;

        public Animation skillAnimation;

        public float flyTime = 0.6f;
        public float objectivesTime = 1.2f;

        private Dictionary<Transform, Vector3> _homes = new Dictionary<Transform, Vector3>();
        private List<Coroutine> _flights = new List<Coroutine>();

        public void Reset()
        {
            foreach (var flight in _flights)
            {
                StopCoroutine(flight);
            }
            _flights.Clear();
            foreach (var home in _homes)
            {
                home.Key.localPosition = home.Value;
                home.Key.gameObject.SetActive(false);
            }
            objectivesPanel.SetActive(false);
            skillAnimation.gameObject.SetActive(false);
        }

        public void SetAvatarHead(string avatarHead)
        {
            companionHead.spriteName = avatarHead;
        }

        public void PlayCompanionSkillHead()
        {
            FlyHome(companionHead.gameObject, companionHeadTarget);
        }

        public void PlayRoundObjectiveAndItems(IList<ObjectiveProgress> objectives, List<string> iconNames, List<int> buffIDs, ILevel level, IBuffDic buffDic)
        {
            levelLabel.text = level.levelNum.ToString();
            objectivesPanel.SetActive(true);
            objectiveIcons.InitIcons(objectives);
            StartCoroutine(FlyItems(iconNames, buffIDs, buffDic));
        }

        public void PlayStageStarFlyAni(int star)
        {
            FlyHome(stars[star - 1], starTargets[star - 1]);
        }

        public void PlayAppHeartFlyAni()
        {
            FlyHome(heart, heartTarget);
        }

        public void FlyBarnner()
        {
            FlyHome(banner, bannerTarget);
        }

        public void PlaySkillAnimation(string animationName)
        {
            skillAnimation.gameObject.SetActive(true);
            skillAnimation.Play(animationName);
        }

        // the objectives show for objectivesTime, then the buffs' items fly; the screen closes when all are there
        private IEnumerator FlyItems(List<string> iconNames, List<int> buffIDs, IBuffDic buffDic)
        {
            yield return new WaitForSeconds(objectivesTime);
            objectivesPanel.SetActive(false);

            int flying = buffIDs.Count;
            for (int i = 0; i < buffIDs.Count; i++)
            {
                int buffID = buffIDs[i];
                GameObject item = NGUITools.AddChild(gameObject, flyItem);
                item.SetActive(true);
                item.GetComponent<UISprite>().spriteName = iconNames[i];
                item.GetComponentInChildren<UILabel>().text = buffDic.getBuffById(buffID).buff_name;
                StartCoroutine(Fly(item.transform, flyItem.transform.localPosition, itemTarget.localPosition, () =>
                {
                    Destroy(item);
                    onFlyItemDone(buffID);
                    flying--;
                }));
            }
            while (flying > 0)
            {
                yield return null;
            }
            OnClose();
        }

        // flies an object of the screen from its place to the target, and puts it back hidden
        private void FlyHome(GameObject item, Transform target)
        {
            Transform t = item.transform;
            if (!_homes.ContainsKey(t))
            {
                _homes[t] = t.localPosition;
            }
            Vector3 home = _homes[t];
            item.SetActive(true);
            _flights.Add(StartCoroutine(Fly(t, home, target.localPosition, () =>
            {
                item.SetActive(false);
                t.localPosition = home;
            })));
        }

        private IEnumerator Fly(Transform item, Vector3 from, Vector3 to, Action done)
        {
            float f = 0f;
            item.localPosition = from;
            while (f < 1f)
            {
                yield return null;
                f = Mathf.Min(1f, f + Time.deltaTime / flyTime);
                item.localPosition = Vector3.Lerp(from, to, f);
            }
            done();
        }
    }
}
