/*
 * Indexes avatar-weight records on each Update in two ways: as lists grouped by background ID and
 * singly by avatar ID. GetAvatarsOfBg returns a new list, so callers can reorder or remove from it
 * without changing the stored group, although the records themselves are shared objects.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
    public class MP_AvatarWeightDic:IUpdateable,IMP_AvatarWeightDic
    {
        private Dictionary<int,List<IMP_AvatarWeight>> avatarWeightDic=new Dictionary<int, List<IMP_AvatarWeight>>();
        private Dictionary<int,IMP_AvatarWeight> weightDic=new Dictionary<int, IMP_AvatarWeight>();

        public MP_AvatarWeightDic()
        {

        }
        #region IMP_AvatarWeightDic interface impl
        public List<IMP_AvatarWeight> GetAvatarsOfBg(int bg_id)
        {
            // Throws KeyNotFoundException for a background with no avatars.
            List<IMP_AvatarWeight> srcList=avatarWeightDic[bg_id];
            // The array's runtime type is MP_AvatarWeight, which matches every record Update
            // creates.
            IMP_AvatarWeight[] dstArr=new MP_AvatarWeight[srcList.Count];
            srcList.CopyTo(dstArr);

            List<IMP_AvatarWeight> dstList=new List<IMP_AvatarWeight>(dstArr);
			return dstList;
        }

        public IMP_AvatarWeight GetAvatarWeightByID(int id)
        {
            return weightDic[id];
        }
        #endregion

        #region IUpdateable interface impl
        public void Update (Alsanor.Foundation.Json.JSONNode data)
        {
            avatarWeightDic.Clear ();
            weightDic.Clear ();
            JSONArray content = data.GetCollection("content");
            foreach (JSONNode node in content) 
            {
                IMP_AvatarWeight weight = new MP_AvatarWeight ();
                weight.Update (node);
                AddItem (weight);
                // An avatar that appears under several backgrounds is in each group, but only its
                // last record stays here.
                weightDic[weight.avatar_id] = weight;
            }            
        }
        #endregion

        private void AddItem(IMP_AvatarWeight item)
        {
            if(avatarWeightDic.ContainsKey(item.bg_id))
            {
                avatarWeightDic[item.bg_id].Add (item);
                return;
            }
            avatarWeightDic[item.bg_id]=new List<IMP_AvatarWeight> ();
            avatarWeightDic[item.bg_id].Add (item);
        }
    }
}
