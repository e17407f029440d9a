/*
 * Fills the UILabel on the same GameObject with the localized text for label_key each time the
 * object is enabled.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class LocalizationLabel : MonoBehaviour {

		private UILabel label;
		public string label_key;
		void OnEnable ()
		{
			var service = ModelInstance.Instance.localizationService;
			label = gameObject.GetComponent<UILabel>();
			if (service != null && label != null)
			{
				string LocLabel = service.GetText(label_key, new object[0]);
				label.text = LocLabel;
			}

		}
        /// <summary>
        /// Uses the label cached by OnEnable, so it does nothing until the component has been
        /// enabled once.
        /// </summary>
        public void RefreshLabel()
        {
            var service = ModelInstance.Instance.localizationService;
            if (service != null && label != null)
            {
                string LocLabel = service.GetText(label_key, new object[0]);
                label.text = LocLabel;
            }
        }
		
	}
}
