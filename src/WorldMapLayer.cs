/*
 * Remembers the layer's local position from Awake so Reset can put the layer back there.
 */
using shaco.Base;
using UnityEngine;

public class WorldMapLayer : MonoBehaviour 
{
    [SerializeField]
    public float offset_x;

	[HideInInspector]
	public UnityEngine.Vector3 initPostion;

	void Awake () 
	{
		initPostion = this.transform.localPosition;			
	}

	public void Reset()
	{
		this.transform.localPosition = initPostion;
	}
}
