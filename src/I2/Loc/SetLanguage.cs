/*
 * Switches LocalizationManager's current language to _Language when clicked or when ApplyLanguage
 * runs, ignoring names HasLanguage rejects.
 */
using UnityEngine;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage")]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		private void OnClick()
		{
			ApplyLanguage();
		}

		public void ApplyLanguage()
		{
			if ( LocalizationManager.HasLanguage(_Language, true) ) {
					LocalizationManager.CurrentLanguage = _Language;
			}
		}
	}
}
