/*
 * Keeps the user's infinite-heart timing current: it calls SetInfiniteHeartStartDateTimeOrClear
 * with 0 in Awake and on regaining focus, and with 1 after each sixty seconds of Time.deltaTime.
 * When focus is lost it dispatches saveUser instead.
 */
using UnityEngine;

namespace Alsanor.Hex4{
public class InfiniteHeartTickService :MonoBehaviour {

    private float timeSpan = 60.0f;

    void Awake()
    {
        ModelInstance.Instance.user.SetInfiniteHeartStartDateTimeOrClear(0);
    }

    		//在iOS端,切入后台后unit的计时器没有重新计时，停留在暂停时候的时间
		void OnApplicationFocus(bool focusStatus)
		{
		    // With either model null, the focus change is ignored.
		    if (ModelInstance.Instance.user == null || ModelInstance.Instance.saveUser == null)
		    {
		        return;
		    }
			if (focusStatus){
				ModelInstance.Instance.user.SetInfiniteHeartStartDateTimeOrClear(0);
			}else{
				ModelInstance.Instance.saveUser.Dispatch(true);
			}
		}

	// Update is called once per frame
	void Update () {
        timeSpan -= Time.deltaTime;

        if (timeSpan <= 0.0f)
        {
            // The counter is reset to a flat 60, so any overshoot from a slow frame is dropped,
            // not carried over.
            timeSpan = 60.0f;

            UpdateRemainTimeOrDestroy();
        }
	}

    void UpdateRemainTimeOrDestroy()
    {
        if (ModelInstance.Instance.user == null)
        {
            return;
        }

        ModelInstance.Instance.user.SetInfiniteHeartStartDateTimeOrClear(1);     
    }
}
}
