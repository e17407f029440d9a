/*
 * Builds the recipe list and reports clicks, cancel presses and gacha presses. AddRecipe clones a
 * row template into the grid; for unlocked recipes it also loads an avatar prefab by id and plays
 * its frame animation inside the row. OnClickRecipe stores the clicked row's id and flag in public
 * properties before raising onClickRecipe, so listeners read them there. Cancel and gacha presses
 * are gated by LockUI(0.4f) and take effect 0.2 seconds later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Alsanor.Hex4{
	public class MypageRecipeView : WireableView, IMypageRecipeView {
		public UIGrid grid;
		public GameObject itemObj;
		/// <summary>
		/// Set on every click, including clicks on locked rows, which raise no event.
		/// </summary>
		public int clickRecipeID {get; set;}
		public bool clickRecipeOK {get; set;}
		#region Delegate
		
		public event Action onCancel {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.cancelHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.cancelHandler -= value; }
		}
		private event Action cancelHandler;

		public event Action onClickRecipe {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.clickRecipeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.clickRecipeHandler -= value; }
		}
		private event Action clickRecipeHandler;

		public event Action onGacha {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.gachaHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.gachaHandler -= value; }
		}
		private event Action gachaHandler;
		#endregion





		public void OnCancel() {
			if(!LockUI(0.4f)){
				return;
			}
			
			StartCoroutine(DelayInvoke(()=>{
				// Rows are destroyed before onCancel is raised.
				NGUITools.DestroyChildren(this.grid.transform);
				cancelHandler();
			}, 0.2f));
		}

		GameObject CreateItem(GameObject src){
			GameObject obj = GameObject.Instantiate(src) as GameObject;
			return obj;
		}

		/// <summary>
		/// The animation service supplies layers for the given item indices and miniID. The avatar
		/// is then placed at the container's origin at 0.4 scale and named with its id.
		/// </summary>
		public void AddRecipeAvatar(int avatarID, List<int> items, int miniID, IAvatarAnimation animation, Transform parent){
			List<int> layerIndexs = items;
			GameObject avatar = GetAvatarByID(avatarID);
			FrameAnimation frameAni = avatar.GetComponent<FrameAnimation>();
			IAvatarAnimation avatarAni = animation;
			Dictionary<int, IAnimationLayer> animateLayers = avatarAni.GetFrameAnimation(layerIndexs, miniID);
			frameAni.SetAnimationLayer(animateLayers, 70, true);
			avatar.transform.SetParent(parent);
			avatar.transform.localPosition = Vector3.zero;
			avatar.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			avatar.gameObject.SetActive(true);
			avatar.name = avatarID.ToString();
		}

		GameObject GetAvatarByID(int id){
			// The path is "Prefabs/Avatar/" followed by the id, e.g. id 12 loads
			// Prefabs/Avatar/12.
			GameObject prefab = shaco.ResourcesEx.LoadResourcesOrLocal("Prefabs/Avatar/" + id) as GameObject;
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			return obj;
		}

		public void AddRecipe(int recipeID, List<string> itemIcons, bool isRecipOK, int avatarID, List<int> items, int miniID, IAvatarAnimation animation, string desc){
			GameObject obj = CreateItem(itemObj);
			obj.transform.localScale = Vector3.one;
			grid.AddChild(obj.transform);
			// Scale is set again after AddChild has parented the row under the grid.
			obj.transform.localScale = Vector3.one;
			MyPage_Recipe_Item recipeItem = obj.transform.GetComponent<MyPage_Recipe_Item>();
			recipeItem.SetIcons(itemIcons);
			recipeItem.recipeID = recipeID;
			recipeItem.isRecipeAniOK = isRecipOK;
			recipeItem.SetDesc(desc);
			// Only unlocked recipes get an avatar; locked rows show the off state.
			if(isRecipOK){
				recipeItem.SetState(true);
				AddRecipeAvatar(avatarID, items, miniID, animation, recipeItem.avatarContainer.transform);
			}else{
				recipeItem.SetState(false);
			}
		}

		/// <summary>
		/// Call after adding rows so the grid lays them out.
		/// </summary>
		public void Reposition(){
			this.grid.Reposition();
		}

		public void OnClickRecipe(GameObject obj){
			MyPage_Recipe_Item item = obj.GetComponent<MyPage_Recipe_Item>();
			this.clickRecipeID = item.recipeID;
			this.clickRecipeOK = item.isRecipeAniOK;
			if(item.isRecipeAniOK){
				clickRecipeHandler();
			}
		}

		public void OnGacha(){
			if(!this.LockUI(0.4f)){
				return;
			}
			// gachaHandler is read at this point, so subscribers added during the 0.2 second wait
			// are not called.
			StartCoroutine(DelayInvoke(gachaHandler, 0.2f));
		}
	}
}
