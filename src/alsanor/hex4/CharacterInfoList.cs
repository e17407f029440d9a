/*
 * Stores character configs keyed by id and answers avatar-selection and level-unlock queries. An
 * id encodes a type and a column: id / CHARACTER_NUM_LIMIT is the type and id %
 * CHARACTER_NUM_LIMIT is the column, and only column 0 marks the character itself. Update rebuilds
 * the dictionary from the CONTENT array and localizes avatar_name, so localizationService must be
 * set first. Every query reads whatever the last Update loaded.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class CharacterInfoList : ICharacterInfoList,IUpdateable
    {
        private Dictionary<int, ICharacterInfo> _characters = new Dictionary<int, ICharacterInfo>();        

        #region ICharacterInfoList 成员

        public ILocalizationService localizationService { get; set; }

        public Dictionary<int, ICharacterInfo> characters
        {
            get {
                return _characters;
            }
        }

        public ICharacterInfo GetCharacterByID(int id)
        {
            if (characters.ContainsKey(id))
            {
                return characters[id];
            }
            return null;
        }

        /// <summary>
        /// Linear scan that returns the first character whose miniChar matches, in dictionary
        /// enumeration order, or null.
        /// </summary>
        public ICharacterInfo GetCharacterByMiniID(int miniId)
        {
            foreach (ICharacterInfo it in _characters.Values)
            {
                if (it.miniChar == miniId)
                {
                    return it;
                }
            }
            return null;
        }

        /// <summary>
        /// The result starts with all of gotIDs in their order, and a null list throws from
        /// AddRange. It then appends each visible character whose miniChar is in allMini and which
        /// is not already owned.
        /// </summary>
        public List<int> GetAllAvatarID(List<int> gotIDs,List<int> allMini)
        {
            List<int> ret = new List<int>();

            ret.AddRange(gotIDs);

            foreach (KeyValuePair<int, ICharacterInfo> kw in characters)
            {
                if (kw.Value.visible 
                    && allMini.Contains(kw.Value.miniChar)
                    && !gotIDs.Contains(kw.Value.id))
                {
                    ret.Add(kw.Value.id);
                }
            }
            return ret;
        }

        /// <summary>
        /// Lists every owned id that exists, whatever its type, flagged true. It then adds each
        /// visible entry of the same type outside column 0 that is not owned, flagged true only
        /// when its miniChar is in allMini. With a limit of 100, avatarId 305 gives type 3, so ids
        /// 301 and 302 qualify but 300 and 401 do not.
        /// </summary>
        public List<KeyValuePair<ICharacterInfo, bool>> GetAvatarMapOfType(IList<int> gotIds, List<int> allMini, int avatarId)
        {
            List<KeyValuePair<ICharacterInfo, bool>> ret = new List<KeyValuePair<ICharacterInfo, bool>>();
            int type = avatarId / CharacterConstants.CHARACTER_NUM_LIMIT;

            for (int i = 0; i < gotIds.Count; i++)
            {
                ICharacterInfo characterInfo = GetCharacterByID(gotIds[i]);
                if (characterInfo == null)
                {
                    continue;
                }

                KeyValuePair<ICharacterInfo, bool> avatar = new KeyValuePair<ICharacterInfo, bool>(characterInfo, true);
                ret.Add(avatar);
            }
            foreach (KeyValuePair<int, ICharacterInfo> kw in characters)
            {
                int id = kw.Key;
                int column = id % CharacterConstants.CHARACTER_NUM_LIMIT;
                id /= CharacterConstants.CHARACTER_NUM_LIMIT;

                if (id == type && column != 0 && !gotIds.Contains(kw.Key))
                {
                    if (kw.Value.visible)
                    {
                        KeyValuePair<ICharacterInfo, bool> avatar;
                        if (allMini.Contains(kw.Value.miniChar)
                            && !gotIds.Contains(kw.Value.id))
                        {
                            avatar = new KeyValuePair<ICharacterInfo, bool>(kw.Value, true);
                        }
                        else
                        {
                            avatar = new KeyValuePair<ICharacterInfo, bool>(kw.Value, false);
                        }
                        ret.Add(avatar);
                    }
                }
            }
            // Sorting by sortID interleaves owned and unowned entries, so owned ones are not
            // guaranteed to stay first.
            ret.Sort((KeyValuePair<ICharacterInfo, bool> a, KeyValuePair<ICharacterInfo, bool> b) =>
            {
                return a.Key.sortID.CompareTo(b.Key.sortID);
            });
            return ret;
        }

        /// <summary>
        /// Collects auto_got_avatar_id from each column-0 entry whose unlock_level is at or below
        /// level, so a higher level returns a superset of a lower one.
        /// </summary>
        public List<int> GetOpenAvatarIDByLevel(int level)
        {
            List<int> ret = new List<int>();
            foreach (KeyValuePair<int, ICharacterInfo> it in characters)
            {
                int column = it.Key % CharacterConstants.CHARACTER_NUM_LIMIT;
                //只有第一列才是角色
                if (column == 0 && level >= it.Value.unlock_level)
                {
                    ret.Add(it.Value.auto_got_avatar_id);
                }
            }
            return ret;
        }

        /// <summary>
        /// Matches only an exact unlock_level. If several entries match, the last one enumerated
        /// wins, and 0 means none matched.
        /// </summary>
        public int GetCurrentOpenAvatarIDByLevel(int level)
        {
            int ret = 0;
            foreach (KeyValuePair<int, ICharacterInfo> it in characters)
            {
                int column = it.Key % CharacterConstants.CHARACTER_NUM_LIMIT;
                if (column == 0 && level == it.Value.unlock_level)
                {
                    ret = it.Value.auto_got_avatar_id;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rounds an id down to the column-0 id of its type: with a limit of 100, 305 becomes 3 *
        /// 100 = 300.
        /// </summary>
        public int GetAvatarType(int avatarID)
        {
            int result = avatarID / CharacterConstants.CHARACTER_NUM_LIMIT;
            result *= CharacterConstants.CHARACTER_NUM_LIMIT;
            return result;
        }

        /// <summary>
        /// Keeps first-seen order and drops duplicates, so with a limit of 100, ids 301, 305 and
        /// 402 give 300 and 400.
        /// </summary>
        public List<int> GetAvatarTypes(List<int> avatarIDs)
        {
            List<int> result = new List<int>();
            for (int i=0;i<avatarIDs.Count;++i)
            {
                int type = GetAvatarType(avatarIDs[i]);
                if (!result.Contains(type))
                {
                    result.Add(type);
                }
            }
            return result;
        }
        
        #endregion

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            characters.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                ICharacterInfo character = new CharacterInfo();
                character.Update(node);
                character.avatar_name = localizationService.GetText(character.avatar_name);
                characters[character.id] = character;
            }
        }

        #endregion
    }
}
