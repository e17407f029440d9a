/*
 * Fields for an animated three-star score bar. They hold a progress label and bar sprite, star
 * views, bar fill limits, current and target values, the thousands separator and the star score
 * thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alsanor.Hex4
{
    public class ScoreViewAnimation : MonoBehaviour
    {
        /// <summary>
        /// Fractions of the bar where the three stars sit: one third, two thirds and the end.
        /// </summary>
        private IList<float> _starPositions = new List<float>() { 0.333f, 0.666f, 1.0f };

        public UILabel progressLabel;

        public StarView[] starViews;

        public UISprite bar;

        public float maxStarPosition;

        public float minProgressBarFill;
        public float maxProgressBarFill;

        private int _value;
        private int _targetValue;

        private const float secondsToFillTheWholeBar = 8.0f;
        private const int starCount = 3;

        private int _stars;

        private string _thousandsSeparator;

        private IList<int> _starThresholds;
    }
}
