/*
 * Shows a boss objective as a fill bar of what is left and plays an avatar animation whenever that
 * amount changes. A drop in the bar is animated by a coroutine, while a rise, or a change on an
 * inactive object, is applied at once.
 */
using System.Collections;
using UnityEngine;

namespace Alsanor.Hex4
{
public class BossProgressView : MonoBehaviour
{
	private const float MIN_BAR_PROGRESS = 0.01f;

	public UISprite bossProgressBar;
	public UISprite avatar;
	public Animation avatarAnimation;

	private float _currentProgress = 0f;
	private Coroutine _progressRoutine;
    
	public void UpdateProgress(ObjectiveProgress progressItem)
	{
		if (bossProgressBar == null)
		{
			return;
		}

        // Fraction still to collect, e.g. target 10 and collected 4 gives 0.6. It is then remapped
        // so the bar never empties: 0.6 becomes 0.01 + 0.99 * 0.6 = 0.604.
        float progress = (float)(progressItem.target - progressItem.collected) / (float)progressItem.target;
		if (progress != _currentProgress) 
		{
			_currentProgress = progress;
			progress = Mathf.Lerp(MIN_BAR_PROGRESS, 1f, progress);

			if (_progressRoutine != null) {
				StopCoroutine(_progressRoutine);
				_progressRoutine = null;
			}

			// Coroutines need an active object, so an inactive bar jumps straight to the value.
			if (progress < bossProgressBar.fillAmount && gameObject.activeInHierarchy) {
				_progressRoutine = StartCoroutine(AnimateProgress(bossProgressBar.fillAmount, progress));
			}
			else {
				bossProgressBar.fillAmount = progress;
			}

			avatarAnimation.Play();
			SetAvatarExpression();
		}		
	}

	private void SetAvatarExpression()
	{
        if (_currentProgress > 0.5f)
        {
            avatar.spriteName = "boss_bar_head01";
        }
        else if (_currentProgress >= 0.25f)
        {
            avatar.spriteName = "boss_bar_head01";
        }
        else if (_currentProgress > 0f)
        {
            avatar.spriteName = "boss_bar_head01";
        }
        else
        {
            avatar.spriteName = "boss_bar_head01";
        }
    }

	private IEnumerator AnimateProgress(float from, float to) {
		float startTime = Time.time;
		while (bossProgressBar.fillAmount != to) {
			// Reaches the target after 0.25 seconds; Lerp clamps its factor, so the loop ends on
			// exactly the target.
			bossProgressBar.fillAmount = Mathf.Lerp(from, to, (Time.time - startTime) * 4);
			yield return new WaitForEndOfFrame();
		}
	}
}
}
