/*
 * Animates a score counter and a star progress bar. Init places the star markers and resets them,
 * and SetScore sets a target that Update approaches each frame. UpdateView maps the current score
 * onto the bar so that each star's threshold lands exactly at its marker. PlayStarAnimation
 * activates a star after a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.NumberUtils;

namespace Alsanor.Hex4
{
	public class ScoreView : MonoBehaviour
	{
		public GameHUDView gameHudView;
		public UILabel progressLabel;
		public StarView[] starViews;
		public UISprite bar;

		public float maxStarPosition;
		public float minProgressBarFill;
		public float maxProgressBarFill;

        public float starActivateDelay;

		/// <summary>
		/// Bar positions of the three stars as fractions of the bar; Init also uses them to place
		/// the star views along maxStarPosition.
		/// </summary>
		private IList<float> _starPositions = new List<float> ()
		{
			0.333f,
			0.666f,
			1
		};

		private const float secondsToFillTheWholeBar = 8;

		private int _value;
		private int _targetValue;
		private int _stars;
        private string _thousandsSeparator;
		private IList<int> _starThresholds;

        private float _animationSpeed;

        private const int starCount = 3;

		public void Init(IList<int> starValues, string thousandsSeparator)
		{
			_starThresholds = starValues;

			_value = 0;
			_stars = 0;
            _thousandsSeparator = thousandsSeparator;

			for(int i = 0; i < starViews.Length; i++)
			{
				StarView view = starViews[i];
				var pos = view.transform.localPosition;
				pos.x = maxStarPosition * _starPositions[i];
				pos.z = 0f;
				view.transform.localPosition = pos;

				view.Reset();
			}

			UpdateView ();
		}

		public void SetScore(int value)
		{
            _targetValue = value;
            // The speed is the whole gap per second, so any jump takes about one second; 0 to 3000
            // at 60 frames a second adds 50 per frame.
            _animationSpeed = _targetValue - _value;
		}

		public void PlayStarAnimation(int starNum)
		{
            StartCoroutine(DelayPlayStarAniamtion(starNum));
			_stars = starNum;
		}

        private System.Collections.IEnumerator DelayPlayStarAniamtion(int starNum)
        {
            yield return new WaitForSeconds(starActivateDelay + 0.3f);
            // starNum is one-based.
            starViews[starNum - 1].Activate();
        }

		void Update()
		{
            if (_value < _targetValue)
            {
                // Adds at least one point per frame, and the clamp below stops the counter on the
                // target.
                _value += Math.Max(1, (int)(_animationSpeed * Time.deltaTime));
                if (_value > _targetValue)
                {
                    _value = _targetValue;
                }
                UpdateView();
            }
		}

		/// <summary>
		/// Returns one more than the index of the last threshold reached, so with ascending
		/// thresholds this is the number of stars earned.
		/// </summary>
		private int GetStarsByScore(int score)
		{
			int stars = 0;

			for (int i = 0; i < _starThresholds.Count; i++)
			{
				if (score >= _starThresholds[i])
				{
					stars = i + 1;
				}
			}

			return stars;
		}

		private void UpdateView()
		{
			int stars = GetStarsByScore (_value);

			float scorePct;
			if (stars < starCount)
			{
				float starLower = stars > 0 ? _starThresholds [stars - 1] : 0;
				// Needs at least three thresholds while below three stars, since the next
				// threshold is read here.
				float starUpper = _starThresholds [stars];

				// Equal bounds count as a full segment instead of dividing by zero.
				float starProgress = starUpper > starLower ? (_value - starLower) / (starUpper - starLower) : 1;

				float barLower = stars > 0 ? _starPositions [stars - 1] : 0f;
				float barUpper = _starPositions [stars];

				// Piecewise mapping. With thresholds 1000, 2000, 3000 and score 1500 there is one
				// star, and the bar is half the way from 0.333 to 0.666, so 0.4995.
				scorePct = barLower + (barUpper - barLower) * starProgress;
			}
			else
			{
				scorePct = 1f;
			}

            // The fraction is mapped into the minimum-to-maximum fill range.
            var progress = Mathf.Lerp(minProgressBarFill, maxProgressBarFill, scorePct);
            bar.fillAmount = progress;

            progressLabel.text = _value.FormatWithThousandsSeparator(_thousandsSeparator).FormatToBetterNumber();
        }
	}
}
