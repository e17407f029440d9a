using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
	// one of the gacha screen's score-up gauges: the level that an avatar item's bonus has reached
	public class GachaItemScoreUp : MonoBehaviour
	{
		public UILabel levelLabel;

		public GameObject levelUpEffect;

		public float stepTime = 0.3f;

		private int _level;

		public void Reset(int level)
		{
			_level = level;
			levelLabel.text = level.ToString();
			levelUpEffect.SetActive(false);
		}

		// counts the level up from start to end, a step at a time
		public IEnumerator AnimatorScoreUp(int start, int end)
		{
			Reset(start);
			levelUpEffect.SetActive(true);
			while (_level < end)
			{
				yield return new WaitForSeconds(stepTime);
				_level++;
				levelLabel.text = _level.ToString();
			}
		}

		public void LevelUpOver()
		{
			levelUpEffect.SetActive(false);
		}
	}
}
