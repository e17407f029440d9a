/*
 * Animates horizontal page switches between world map pages and the easing of a dragged map,
 * driven every frame by Update according to currentTweenState. The Init methods only prepare
 * alpha, start positions and targets; motion begins when currentTweenState is Auto. TweenMap eases
 * the outgoing and incoming maps toward their targets while fading them, parks the finished
 * outgoing map at ±HORIZONTAL_WIDTH, and returns to None once both are done. In the Dragging
 * state, DragMap eases dragMap toward dragTargetPos, shifts its child layers, and raises onDragEnd
 * once it is within one unit.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4 {
	public class WorldMapTween : MonoBehaviour {
		/// <summary>
		/// TWEEN_SPAN is how far, in local units, a map slides during a switch. TWEEN_RATE scales
		/// the per-frame Lerp fraction. MAP_TWEEN_RATE makes the alpha change slower than the
		/// position change.
		/// </summary>
		public const float TWEEN_SPAN = 200;
		public const float TWEEN_RATE = 20;
		public const float MAP_TWEEN_RATE = 0.7f;

		public TweenState currentTweenState;

		[HideInInspector]
		public Vector3 fadeInTargetPos;

		[HideInInspector]
		public Vector3 fadeOutTargetPos;

		[HideInInspector]
		public Vector3 dragTargetPos;

		[HideInInspector]
		public WorldMapPath_New fadeInMap;

		[HideInInspector]
		public WorldMapPath_New fadeOutMap;

		[HideInInspector]
		public WorldMapPath_New dragMap;


		private int _direction = 0;

		/// <summary>
		/// The distance at which a finished outgoing map is parked, on the side chosen by
		/// direction.
		/// </summary>
		public static float HORIZONTAL_WIDTH = 2048;

		private Action fadeInTweenEndHandler;
		public event Action onFadeInTweenEnd {
			add { fadeInTweenEndHandler += value; }
			remove { fadeInTweenEndHandler -= value; }
		}

		private Action dragEndHandler;
		public event Action onDragEnd {
			add { dragEndHandler += value; }
			remove { dragEndHandler -= value; }
		}

		void Update() {
			if(currentTweenState == TweenState.Dragging) {
				DragMap();
			}else if(currentTweenState == TweenState.Auto) {
				TweenMap();
			}
		}


		void DragMap() {
			if(dragMap != null) {
				if(Mathf.Abs(dragMap.transform.localPosition.x - dragTargetPos.x) > 1f) {
					// Lerp by deltaTime*20 eases exponentially: at 60 fps each frame covers about
					// a third of the remaining gap, so a 200-unit gap drops below 1 in about 13
					// frames. Below 20 fps the fraction reaches 1 and Lerp clamps, so the map
					// jumps straight to the target.
					dragMap.transform.localPosition = Vector3.Lerp(dragMap.transform.localPosition, dragTargetPos, Time.deltaTime * TWEEN_RATE);
					MoveMapLayers(dragMap);
				} else {
					dragMap = null;
					dragEndHandler();
				}
			}
		}

		void TweenMap() {
			if(fadeOutMap != null) {
				var tempPos = fadeOutMap.transform.localPosition;
				if(Mathf.Abs(tempPos.x - fadeOutTargetPos.x) > 1f) {
					fadeOutMap.transform.localPosition = Vector3.Lerp(fadeOutMap.transform.localPosition, fadeOutTargetPos, Time.deltaTime * TWEEN_RATE);

					// fade out map

					var widget = fadeOutMap.GetComponent<UIWidget>();

					var widgetColor = widget.color;
					// The alpha fraction is deltaTime*20*0.7, about 0.23 per frame at 60 fps, so
					// the fade trails the movement.
					widgetColor.a = Mathf.Lerp(widgetColor.a, 0, Time.deltaTime * TWEEN_RATE * MAP_TWEEN_RATE);
					widget.color = widgetColor;

				} else {
					// set fadeOutMap disappear -> reset -> transfer to the other side

					// hide current map
					var widget = fadeOutMap.GetComponent<UIWidget>();
					// Within one unit of the target, the map is hidden, its layers are reset, it
					// is moved a full HORIZONTAL_WIDTH away and made opaque again, so it is ready
					// to slide back in later.
					var widgetColor = widget.color;
					widgetColor.a = 0;
					widget.color = widgetColor;

					// reset map layers initial position
					ResetMapLayers(fadeOutMap);

					// set map position to the other side
					if(direction > 0) {
						// A positive direction parks the map at +2048; zero or negative parks it
						// at -2048.
						fadeOutMap.transform.localPosition = new Vector3(HORIZONTAL_WIDTH, 0, 0);
					} else {
						fadeOutMap.transform.localPosition = new Vector3(-HORIZONTAL_WIDTH, 0, 0);
					}

					// show current map
					widgetColor.a = 1;
					widget.color = widgetColor;

					fadeOutMap = null;
				}
			}

			if(fadeInMap != null) {
				//fade in map
				if(Mathf.Abs(fadeInMap.transform.localPosition.x - fadeInTargetPos.x) > 1f) {
					fadeInMap.transform.localPosition = Vector3.Lerp(fadeInMap.transform.localPosition, fadeInTargetPos, Time.deltaTime * TWEEN_RATE);

					//fade in map
					var widget = fadeInMap.GetComponent<UIWidget>();
					var widgetColor = widget.color;
					// Alpha rises toward 1 at the same reduced rate used for fading out.
					widgetColor.a = Mathf.Lerp(widgetColor.a, 1, Time.deltaTime * TWEEN_RATE * MAP_TWEEN_RATE);
					widget.color = widgetColor;

				} else {
					var widget = fadeInMap.GetComponent<UIWidget>();
					var widgetColor = widget.color;
					widgetColor.a = 1;
					widget.color = widgetColor;

					ResetMapLayers(fadeInMap);
					fadeInMap = null;

					// The map is snapped fully opaque with its layers reset before the handler
					// runs.
					fadeInTweenEndHandler();
				}
			}

			// Once both slots are empty the state returns to None, so Update stops tweening.
			if(fadeInMap == null && fadeOutMap == null) {
				//no more map to tween
				currentTweenState = TweenState.None;
			}
		}

		void MoveMapLayers( WorldMapPath_New map) {
			var layersArr = map.GetComponentsInChildren<WorldMapLayer>();
			foreach(var layer in layersArr) {
				// Parallax: each layer sits at its initial x plus map x times its offset_x. For
				// example, a map at x = -100 with offset_x 0.5 places the layer 50 units left of
				// its initial x.
				float offset = map.transform.localPosition.x * layer.offset_x;
				layer.transform.localPosition = new Vector3(layer.initPostion.x+offset, layer.initPostion.y, layer.initPostion.z);
			}
		}

		void ResetMapLayers( WorldMapPath_New map) {
			var layersArr = map.GetComponentsInChildren<WorldMapLayer>();
			foreach(var layer in layersArr) {
				layer.Reset();
			}
		}



		#region PUBLIC_METHODS


		public int direction {
			set { _direction = value; }
			get { return _direction; }
		}

		/// <summary>
		/// init a layer of map -> fade map in
		/// </summary>
		public void InitFadeInMap( WorldMapPath_New map) {
			try {
				var widget = map.GetComponent<UIWidget>();
				var widgetColor = widget.color;
				widgetColor.a = 0;
				widget.color = widgetColor;

				// With direction <= 0 the map starts at +200 and slides to 0; with a positive
				// direction it starts at -200.
				var posX = direction <= 0 ? TWEEN_SPAN : -TWEEN_SPAN;
				map.transform.localPosition = new Vector3(posX, 0, 0);

				fadeInTargetPos = Vector3.zero;

				fadeInMap = map;
			} catch(Exception) {

			}
		}

		/// <summary>
		/// init a layer of map -> fade map out
		/// </summary>
		public void InitFadeOutMap( WorldMapPath_New map) {
			try {
				var widget = map.GetComponent<UIWidget>();
				var widgetColor = widget.color;
				widgetColor.a = 1;
				widget.color = widgetColor;

				// The outgoing map moves 200 units from its current x: leftward when direction <=
				// 0, rightward otherwise, so it travels the same way as the incoming map.
				var fadeOutSpan = direction <= 0 ? -TWEEN_SPAN : TWEEN_SPAN;
				fadeOutTargetPos = new Vector3(map.transform.localPosition.x + fadeOutSpan, 0, 0);

				fadeOutMap = map;
			} catch(Exception) {}
		}

		#endregion//PUBLIC_METHODS


		/// <summary>
		/// None leaves the map idle, Dragging runs DragMap each frame, and Auto runs TweenMap each
		/// frame.
		/// </summary>
		public enum TweenState {
			None,
			Dragging,
			Auto,
		}

	}
}
