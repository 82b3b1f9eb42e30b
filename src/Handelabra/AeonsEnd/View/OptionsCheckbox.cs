/*
 * Binds a UI toggle to a saved boolean preference: enabling the object loads the stored value (or
 * DefaultValue) into the toggle, and each change writes it back, saves immediately and can log an
 * analytics event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    [RequireComponent(typeof(Toggle))]
    public class OptionsCheckbox : MonoBehaviour
    {
        public string PlayerPrefsKey;
        public bool DefaultValue;
        public Toggle Toggle;

        public bool LogAnalyticsEvent = false;

        private void OnEnable()
        {
            Toggle.isOn = PlayerPrefsX.GetBool(PlayerPrefsKey, DefaultValue);
            // Removing before adding keeps exactly one listener registered when the object is
            // enabled repeatedly.
            Toggle.onValueChanged.RemoveListener(OnCheckboxChange);
            Toggle.onValueChanged.AddListener(OnCheckboxChange);
        }

        public void OnCheckboxChange(bool value)
        {
            PlayerPrefsX.SetBool(PlayerPrefsKey, value);
            PlayerPrefsX.Save();
            if(LogAnalyticsEvent)
            {
                AnalyticsHelper.LogBooleanEvent("Options Toggle " + PlayerPrefsKey, value);
            }
        }
    }
}
