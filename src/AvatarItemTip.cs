/*
 * Positions an item tip and fills its arrow, text, name and sprite; each widget setter does
 * nothing while its widget is unassigned.
 */
using UnityEngine;

public class AvatarItemTip : MonoBehaviour {

	public UISprite arrow;
	public UILabel tipLabel;
	public UISprite item_sprite;
	public UILabel item_name;

	public void SetTipLabel(string txt)
	{
		if(tipLabel != null)
		{
			tipLabel.text = txt;
		}
	}

	public void SetTipPostion(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	public void SetTipArrowPosition(Vector3 pos)
	{

		if(arrow != null)
		{
			// An x of exactly 0 matches neither branch, so the arrow keeps its current position;
			// any other x is applied as given.
			if(pos.x < 0) {
				arrow.transform.localPosition = pos;
			}else if(pos.x > 0) {
				arrow.transform.localPosition = pos;
			}
		}
	}

	public void SetTipArrowScale(Vector3 scale)
	{

		if(arrow != null)
		{
				arrow.transform.localScale = scale;
			}
	}

	public void SetTipName(string nameParam)
	{
		if(item_name != null)
		{
			item_name.text = nameParam;
		}
	}

	public void SetTipSprite(string spriteName)
	{
		if(item_sprite != null)
		{
			item_sprite.spriteName = spriteName;
		}
	}
}
