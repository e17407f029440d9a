/*
 * Holds one avatar animation record parsed from JSON, with up to five part layers (body, t-shirt,
 * mini, hat, hand) stored by item id. Update fills the layers and the record fields.
 * GetFrameAnimation and GetFlashAnimation then read that store, so Update must run first, because
 * GetFrameAnimation dereferences the body layer.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Foundation.Json;

namespace Alsanor.Hex4
{
	public class AvatarAnimation : IUpdateable,IAvatarAnimation
	{
		public const string IDLE = "idle";
		public const string ASERU = "aseru";
		public const string COMBO = "combo";
		public const string SKILL = "skill";
		public static int TYPE_FRAME = 1;
		public static int TYPE_FLASH = 2;
		/// <summary>
		/// Fixed key of the body layer in animationLayers; the other parts are keyed by the item
		/// ids read from the data.
		/// </summary>
		public static int BODY_ITEM_ID = -1;
		public int id{ get;set;}
		public string conditon{ get;set;}
		public string name{ get;set;}
		public int avatar{ get;set;}
		public int type{ get;set;}
		public int space{ get;set;}
		public int reward_id{ get;set;}
		
		private Dictionary<int,IAnimationLayer> _animationLayers = new Dictionary<int, IAnimationLayer>();
		public Dictionary<int,IAnimationLayer> animationLayers
		{
			get
			{
				return _animationLayers;
			}
		}
		/// <summary>
		/// Builds a map from layer number to layer: first the given items, then the mini item when
		/// miniID is positive, then the body. A later entry on the same layer overwrites an earlier
		/// one, so the body wins any clash. Items with no stored layer are skipped. Example: items
		/// 12 (layer 2) and 40 (layer 3), miniID 0, body on layer 1 gives keys 2, 3 and 1.
		/// </summary>
		public Dictionary<int,IAnimationLayer> GetFrameAnimation(List<int>itemIDs,int miniID)
		{
			Dictionary<int,IAnimationLayer> dictionary = new Dictionary<int, IAnimationLayer>();
			IAnimationLayer layer = null;
			for(int i=0;i<itemIDs.Count;i++)
			{
				layer = GetAnimationLayerByItemID(itemIDs[i]);
				if(layer == null)continue;
				dictionary[layer.layer] = layer;
			}
			if(miniID > 0)
			{
				layer = GetAnimationLayerByItemID(miniID);
				if(layer != null)
				{
					dictionary[layer.layer] = layer;
				}
			}
			// Throws if Update has not stored a body layer, since the lookup then returns null.
			IAnimationLayer bodyLayer = GetAnimationLayerByItemID(BODY_ITEM_ID);
			dictionary[bodyLayer.layer] = bodyLayer;
			return dictionary;
		}
		public IAnimationLayer GetFlashAnimation()
		{
			IAnimationLayer bodyLayer = GetAnimationLayerByItemID(BODY_ITEM_ID);
			return bodyLayer;
		}
		public IAnimationLayer GetAnimationLayerByItemID(int id)
		{
			if(animationLayers.ContainsKey(id))
			{
				return animationLayers[id];
			}
			return null;
		}
		/// <summary>
		/// Each part replaces any earlier layer under its item id. A missing part id reads as 0, so
		/// absent parts share key 0 and the last of them (hand) stays.
		/// </summary>
		public void Update (JSONNode data)
		{
			string aniName = data.GetString("body_ani",null);
			int body_fraps = data.GetInt("body_fraps",0);
			int body_layer = data.GetInt("body_layer",0);
			int item_id = BODY_ITEM_ID;
			AnimationLayer layer = new AnimationLayer();
			layer.animationName = aniName;
			layer.fpaps = body_fraps;
			layer.layer = body_layer;
			layer.item_id = item_id;
			animationLayers[layer.item_id] = layer;


			aniName = data.GetString("tshirt_ani",null);
			body_layer = data.GetInt("tshirt_layer",0);
			item_id = data.GetInt("tshirt_id",0);
			body_fraps = data.GetInt("tshirt_fraps",0);
			layer = new AnimationLayer();
			layer.animationName = aniName;
			layer.fpaps = body_fraps;
			layer.layer = body_layer;
			layer.item_id = item_id;
			animationLayers[layer.item_id] = layer;


			aniName = data.GetString("mini_ani",null);
			item_id = data.GetInt("mini_id",0);
			body_layer = data.GetInt("mini_layer",0);
			body_fraps = data.GetInt("mini_fraps",0);
			layer = new AnimationLayer();
			layer.animationName = aniName;
			layer.fpaps = body_fraps;
			layer.layer = body_layer;
			layer.item_id = item_id;
			animationLayers[layer.item_id] = layer;


			aniName = data.GetString("hat_ani",null);
			item_id = data.GetInt("hat_id",0);
			body_layer = data.GetInt("hat_layer",0);
			body_fraps = data.GetInt("hat_fraps",0);
			layer = new AnimationLayer();
			layer.animationName = aniName;
			layer.fpaps = body_fraps;
			layer.layer = body_layer;
			layer.item_id = item_id;
			animationLayers[layer.item_id] = layer;



			aniName = data.GetString("hand_ani",null);
			body_fraps = data.GetInt("hand_fraps",0);
			item_id = data.GetInt("hand_id",0);
			body_layer = data.GetInt("hand_layer",0);
			layer = new AnimationLayer();
			layer.animationName = aniName;
			layer.fpaps = body_fraps;
			layer.layer = body_layer;
			layer.item_id = item_id;
			animationLayers[layer.item_id] = layer;

			id = data.GetInt("id",0);
			name = data.GetString("name",null);
			avatar = data.GetInt("avatar",0);
			conditon = data.GetString("condition",null);
			type = data.GetInt("type",0);
			// space is set to 1 whatever the data holds, and reward_id is not read here.
			space = 1;
		}
	}
}
