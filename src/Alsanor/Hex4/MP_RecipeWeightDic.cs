/*
 * Indexes recipe-weight records three ways on each Update: singly by recipe ID, in lists grouped
 * by avatar ID, and in lists grouped by background. GetRecipeByAvatarID walks an avatar's list in
 * data order and returns the first recipe whose required items all appear in the caller's list, so
 * source order decides which of several matching recipes wins. The ID and group lookups index the
 * dictionaries directly and throw KeyNotFoundException for unknown keys.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;


namespace Alsanor.Hex4
{
    public class MP_RecipeWeightDic:IUpdateable,IMP_RecipeWeightDic
    {
        private Dictionary<int,IMP_RecipeWeight> recipeWeightDic=new Dictionary<int, IMP_RecipeWeight>();

        private Dictionary<int,List<IMP_RecipeWeight>> avatarRecipeDic=new Dictionary<int, List<IMP_RecipeWeight>>();

        private Dictionary<int,List<IMP_RecipeWeight>> bgRecipeDic=new Dictionary<int, List<IMP_RecipeWeight>>();
        public MP_RecipeWeightDic()
        {
        }
        #region IMP_RecipeWeightDic interface impl
        public IMP_RecipeWeight GetRecipeByID(int id)
        {
            return recipeWeightDic[id];
        }

        public IMP_RecipeWeight GetRecipeByAvatarID(int avatar_id,List<int> items)
        {
            // Throws for an avatar with no recipes. Returns null when the avatar has recipes but
            // none match.
            List<IMP_RecipeWeight> recipes=avatarRecipeDic[avatar_id];

            for (int i = 0; i < recipes.Count; i++) 
            {
                IMP_RecipeWeight recipe=recipes[i];
                bool isOK=IsRecipeOK(recipe,items);
                if(isOK)
                {
                    return recipe;
                }
            }
            return null;
        }

        public List<IMP_RecipeWeight> GetRecipesOfBG(int bg)
        {
            return bgRecipeDic[bg];
        }
        #endregion

        #region IUpdateable interface impl
        public void Update (Alsanor.Foundation.Json.JSONNode data)
        {
            recipeWeightDic.Clear ();
            avatarRecipeDic.Clear ();
            bgRecipeDic.Clear ();
            JSONArray content = data.GetCollection("content");

            foreach (JSONNode node in content) 
            {
                IMP_RecipeWeight recipe = new MP_RecipeWeight ();
                recipe.Update (node);

                // A repeated recipe_id keeps only the last record here, but the grouping calls
                // below still add every record to the avatar and background lists.
                recipeWeightDic[recipe.recipe_id]=recipe;
                AddAvatarRecipe(recipe);
                AddBgRecipe(recipe);
            }
        }
        #endregion

        /// <summary>
        /// Rejects early when the caller holds fewer items than the recipe lists. Otherwise every
        /// required ID must appear somewhere in items, and extra items are ignored. Example:
        /// required [3,7] against [7,1,3] passes, and against [3,1] fails on 7.
        /// </summary>
        private bool IsRecipeOK(IMP_RecipeWeight recipe,List<int> items)
        {
            List<int> reqItems=recipe.GetItemIDs();
            if(items.Count<reqItems.Count)
            {
                return false;
            }

            for (int i = 0; i < reqItems.Count; i++) 
            {
                int item=reqItems[i];
                if(!items.Contains(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Group lists keep insertion order, which is the order GetRecipeByAvatarID searches them.
        /// </summary>
        private void AddAvatarRecipe(IMP_RecipeWeight recipe)
        {
            if(avatarRecipeDic.ContainsKey(recipe.avatar_id))
            {
                avatarRecipeDic[recipe.avatar_id].Add (recipe);
                return;
            }
            avatarRecipeDic[recipe.avatar_id]=new List<IMP_RecipeWeight>();
            avatarRecipeDic[recipe.avatar_id].Add (recipe);
        }

        private void AddBgRecipe(IMP_RecipeWeight recipe)
        {
            if(bgRecipeDic.ContainsKey(recipe.bg))
            {
                bgRecipeDic[recipe.bg].Add (recipe);
                return;
            }
            bgRecipeDic[recipe.bg]=new List<IMP_RecipeWeight>();
            bgRecipeDic[recipe.bg].Add (recipe);
        }
    }
}
