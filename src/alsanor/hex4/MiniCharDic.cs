/*
 * Keeps mini character configs keyed by id, and Update rebuilds them from the CONTENT array with
 * name and detail localized. Lookups go by id, by a list of ids sorted by unlock_stars, or by a
 * level listed in a mini character's mini_levels.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using UnityEngine;

namespace Alsanor.Hex4
{
    public class MiniCharDic : IMiniCharDic, IUpdateable
    {
        private Dictionary<int,IMiniChar> _miniChars = new Dictionary<int,IMiniChar>();

        #region IMiniCharDic Members

        public ILocalizationService localizationService { get; set; }

        public IDictionary<int, IMiniChar> miniChars
        {
            get
            {
                return _miniChars;
            }
        }

        public IMiniChar getMiniCharByID(int id)
        {
            IMiniChar miniChar = null;
            miniChars.TryGetValue(id, out miniChar);
            return miniChar;
        }

        /// <summary>
        /// Unknown ids are skipped and the result is ordered by unlock_stars ascending. List.Sort
        /// is not stable, so mini characters with equal star counts may come back in any order.
        /// </summary>
        public List<IMiniChar> GetMiniCharsByID(List<int> ids)
        {
            List<IMiniChar> ret = new List<IMiniChar>();

            for (int i = 0; i < ids.Count; i++)
            {
                IMiniChar mini = getMiniCharByID(ids[i]);
                if (mini != null) ret.Add(mini);
            }
            if (ret.Count > 0)
            {
                ret.Sort((IMiniChar a, IMiniChar b) =>
                {
                    return a.unlock_stars.CompareTo(b.unlock_stars);
                });
            }
            return ret;
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null. If two mini characters
        /// list the same level, that order decides which one is returned.
        /// </summary>
        public IMiniChar GetMiniCharByLevel(int level)
        {
            ICollection<IMiniChar> chars = miniChars.Values;
            foreach (IMiniChar it in chars)
            {
                if (it.mini_levels.Contains(level))
                {
                    return it;
                }
            }
            return null;
        }
        #endregion

        #region IUpdateable Members

        public void Update(JSONNode data)
        {
            miniChars.Clear();

            JSONArray array = data.GetCollection(JsonConstants.CONTENT);

            foreach (JSONNode node in array)
            {
                IMiniChar miniChar = new MiniChar();
                miniChar.Update(node);
                // localizationService must be set before Update, and both fields hold localization
                // keys until they are replaced here.
                miniChar.minichar_name = localizationService.GetText(miniChar.minichar_name);
                miniChar.detail = localizationService.GetText(miniChar.detail);
                miniChars[miniChar.id] = miniChar;
            }
        }

        #endregion
    }
}
