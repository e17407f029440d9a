using UnityEngine;

namespace Alsanor.Hex4 {
    /// <summary>
    /// Sets the width of a progress bar based on a progress value between 0 and 1.
    /// Adds an animation effect.
    /// </summary>
    public class ProgressBar : MonoBehaviour {
        
        /// <summary>
        /// If true, the progress bar widget will be hidden if the current progress is 0.
        /// </summary>
        public bool hideZero = false;

        /// <summary>
        /// How wide the progress bar should be when progress is 1.
        /// </summary>
        public int maxWidth;
        
        /// <summary>
        /// Pixels added to the bar each frame while it grows toward the target.
        /// </summary>
        public int tweenStep;

        public UISprite bar;

        private float _progress;
        private int _targetWidth;
        private bool _isVisible;

        public float progress {
            get {
                return _progress;
            }
            set {
                _progress = value;
				// For example, maxWidth 200 with progress 0.5 gives 100. Min caps progress above 1
				// at maxWidth.
				int width = Mathf.FloorToInt(maxWidth * progress);
				_targetWidth = Mathf.Min (width, maxWidth);

				// The bar is hidden only when hideZero is set and progress is exactly 0.
				_isVisible = !(hideZero && progress==0.0f);
            }
        }

        void Update() {
            NGUITools.SetActive(bar.gameObject, _isVisible);
            if (_isVisible) {
                var currentWidth = bar.width;
				// When shrinking, the bar resets to 0 and then grows back to the target over the
				// following frames.
				if (currentWidth > _targetWidth)
				{
					bar.width = 0;
				}
				else
				{
					bar.width = Mathf.Min (currentWidth + tweenStep, _targetWidth);
				}
            }
        }
    }
}
