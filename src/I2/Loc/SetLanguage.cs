/*
 * Switches the active language to the configured name when clicked or called, but only if the
 * manager reports that language as available.
 */
using UnityEngine;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage")]
	public class SetLanguage : MonoBehaviour 
	{
		public string _Language;

		void OnClick()
		{
			ApplyLanguage();
		}
		
		public void ApplyLanguage()
		{
            if (LocalizationManager.HasLanguage(_Language, true, true))
            {
				LocalizationManager.CurrentLanguage = _Language;
			}
		}
	}
}
