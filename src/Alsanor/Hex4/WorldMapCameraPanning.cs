/*
 * Pans the world map camera vertically from drag gestures. Drags build up a force, and Update
 * turns it into a clamped, smoothed position.
 */
using UnityEngine;
namespace Alsanor.Hex4
{	
	public class WorldMapCameraPanning : MonoBehaviour
	{
		private float _force;
		private bool fingerDown;

		private Vector3 _idealPos;
		private float _sensitivity = 32f;
		private float _friction = 0.05f;

		public float _lowerMinPosition = -10f;
		public float _upperMaxPosition = 60f;

		private float _fixedZPosition = -10f;

		void Awake()
		{
			receiveInput = true;
			_idealPos = transform.localPosition;
		}

		
		void OnDrag(DragGesture dragGesture)
		{
			if (this.receiveInput && !UICamera.isOverUI && dragGesture.State != GestureRecognitionState.Ended) 
			{
                // Drag is divided by screen height: a 100-pixel drag on a 1000-pixel screen adds
                // 3.2.
                _force += dragGesture.DeltaMove.y / Screen.height * _sensitivity;
			}
		}
		
		void OnFingerDown(FingerDownEvent e)
		{
			fingerDown = true;
		}
		
		void OnFingerUp(FingerUpEvent e)
		{
			fingerDown = false;
		}
		


		public void TeleportTo(Vector3 worldPos)
		{       
			Vector3 p = gameObject.transform.parent.InverseTransformPoint(worldPos);
            transform.localPosition = ConstrainToMoveArea(p);
		}
		
		public void FlyTo(Vector3 worldPos)
		{
		}

		public Vector3 ConstrainToMoveArea(Vector3 p)
		{
			// x is pinned to 0 and z to -10; only y is clamped to the move range.
			p.x = 0f;
			p.y = Mathf.Clamp(p.y, _lowerMinPosition, _upperMaxPosition);
			p.z = _fixedZPosition;
			return p;
		}

		void Update()
		{           
            _idealPos.x = transform.localPosition.x;
            _idealPos.y = Mathf.Clamp(transform.localPosition.y - _force, _lowerMinPosition, _upperMaxPosition);
            // The Lerp factor is deltaTime times 20, so any frame longer than 0.05 seconds snaps
            // straight to the target.
            transform.localPosition = Vector3.Lerp(transform.localPosition, _idealPos, Time.deltaTime * 20f);
			
			// Force drops to a tenth each frame while a finger is down, otherwise by 5 percent.
			if (fingerDown)
				_force *= 0.1f;
			else
				_force *= 1f - _friction;
		}

		public bool receiveInput {get; set;}
	}
}
