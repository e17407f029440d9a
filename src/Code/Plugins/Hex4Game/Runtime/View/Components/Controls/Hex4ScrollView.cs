using UnityEngine;

/// <summary>
/// UIScrollView with on-demmand window disabling of child objects.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel))]
public class Hex4ScrollView : UIScrollView
{
	public float activationThreshold;

	private void Update()
	{
		UpdateActivePieces();
	}

	/// <summary>
	/// The window is the panel width centred on the negated scroll offset and widened by
	/// activationThreshold on each side. With offset x -300, width 400 and threshold 50, children
	/// reaching into 50..550 stay active.
	/// </summary>
	private void UpdateActivePieces()
	{
		float width = GetComponent<UIPanel>().width;
		float clippingMaxX = -transform.localPosition.x + width / 2.0f + this.activationThreshold;
		float clippingMinX = -transform.localPosition.x - width / 2.0f - this.activationThreshold;

		bool needToRecalculateBounds = false;

		for (int i = 0, imax = transform.childCount; i < imax; ++i)
		{
			GameObject go = transform.GetChild(i).gameObject;
			UIWidget w = go.GetComponent<UIWidget>();

			// A child without a UIWidget is treated as a zero-width point.
			float halfWidth = (w != null) ? w.width / 2 : 0;
			float pieceX = go.transform.localPosition.x;

			// Pieces outside of the clipping window get disabled
			if (pieceX + halfWidth < clippingMinX || pieceX - halfWidth > clippingMaxX)
			{
				if(go.activeSelf)
				{
					NGUITools.SetActive(go, false);
					needToRecalculateBounds = true;
				}
			}
			// Pieces inside of the clipping window get enabled
			else
			{
				if(!go.activeSelf)
				{
					NGUITools.SetActive(go, true);
					needToRecalculateBounds = true; 
				}
			}
		}

		if (needToRecalculateBounds)
		{
			// Bounds are invalidated only when some child changed state, so UIScrollView
			// recalculates them.
			mCalculatedBounds = false;
		}
	}
}
