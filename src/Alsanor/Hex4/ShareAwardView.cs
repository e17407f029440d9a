/*
 * Shows one share award in the UI: its icon, its count, and one of three status markers. Set
 * redraws only when the award's dirty flag is set, and skips any UI reference left unassigned.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ShareAwardView :  UnityEngine.MonoBehaviour
	{
		public int index;
		public GameObject done;
		public GameObject ok;
		public GameObject no;
		public UISprite icon;
		public UILabel desc;
		public UILabel num;

		public void Set(ShareAward award, int index = 0)
		{
			// A clean award returns at once and keeps whatever the view already shows.
			if(!award.isDirty)
				return;
		
			if (icon != null)
				icon.spriteName = award.award.icon;

			if(num != null)
				num.text = award.num.ToString();
			
			// State No shows only the no marker and Done shows only done. Any other state shows
			// ok.
			if(award.state == ShareAward.State.No)
			{
				if(no != null)
					no.gameObject.SetActive(true);
				if(ok != null)
					ok.gameObject.SetActive(false);
				if(done != null)
					done.gameObject.SetActive(false);
			}
			else if(award.state == ShareAward.State.Done)
			{
				if(no != null)
					no.gameObject.SetActive(false);
				if(ok != null)
					ok.gameObject.SetActive(false);
				if(done != null)
					done.gameObject.SetActive(true);
			}
			else
			{
				if(no != null)
					no.gameObject.SetActive(false);
				if(ok != null)
					ok.gameObject.SetActive(true);
				if(done != null)
					done.gameObject.SetActive(false);
			}
		}
	}
}
