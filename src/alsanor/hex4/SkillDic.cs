/*
 * Keeps skill configs keyed by id and rebuilds them in Update with names localized. Each skill
 * gets the SKillLevelUp activity from the injected activityConfig. UpdateActivityConfig later
 * swaps that activity on every loaded skill.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class SkillDic : ISkillDic, IUpdateable
    {
        public enum SkillType
        {
            Active = 1,
            Passive = 2,
        }

        #region ISkillDic Members

        [Inject]
        public IActivityConfig activityConfig { get; set; }

        private Dictionary<int,ISkill> _skills = new Dictionary<int,ISkill>();
        public ILocalizationService localizationService { get; set; }

        public IDictionary<int, ISkill> skills
        {
            get { return _skills; }
        }

        /// <summary>
        /// Uses the indexer directly, so an id that is not loaded throws KeyNotFoundException
        /// rather than returning null.
        /// </summary>
        public ISkill getSkillByID(int id)
        {
            return skills[id];
        }

        #endregion

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            skills.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                ISkill skill = new Skill();
                skill.Update(node);
                skill.name = localizationService.GetText(skill.name);
                // activityConfig and localizationService must both be assigned before Update runs.
                skill.activity = activityConfig.GetActivity((int)ActivityType.SKillLevelUp);
                skills[skill.id] = skill;
            }
        }
        #endregion

        /// <summary>
        /// Only sets a property on each stored skill and adds or removes no keys, which is why
        /// assigning while iterating Keys is allowed.
        /// </summary>
        public void UpdateActivityConfig(IActivity activity)
        {
            foreach (var key in _skills.Keys)
            {
                _skills[key].activity = activity;
            }
        }
    }
}
