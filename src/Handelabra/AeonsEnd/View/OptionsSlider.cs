/*
 * Binds a UI slider to a saved float preference, reloading it on enable and saving every change at
 * once; a change can also refresh music and effects volumes, show a hint at the maximum and play
 * an effect once dragging pauses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    [RequireComponent(typeof(Slider))]
    public class OptionsSlider : MonoBehaviour
    {
        public string PlayerPrefsKey;
        public float DefaultValue;
        public Slider Slider;
        public bool UpdateVolume;
        public GameObject MaxHint;
        public string ReleaseEffectID;

        private void OnEnable()
        {
            Slider.value = PlayerPrefsX.GetFloat(PlayerPrefsKey, DefaultValue);
            Slider.onValueChanged.RemoveListener(OnSliderChange);
            Slider.onValueChanged.AddListener(OnSliderChange);
            UpdateHints();
        }
      
        public void OnSliderChange(float value)
        {
            PlayerPrefsX.SetFloat(PlayerPrefsKey, value);
            PlayerPrefsX.Save();
            if (UpdateVolume)
            {
                AudioHelper.UpdateMusicVolumeFromPrefs();
                AudioHelper.UpdateEffectsVolumeFromPrefs();
            }
            UpdateHints();
            if (!string.IsNullOrEmpty(ReleaseEffectID))
            {
                // Cancelling the pending call before rescheduling debounces the effect: while
                // dragging, it plays only once, 0.3 seconds after the last change.
                CancelInvoke("PlayReleaseEffect");
                Invoke("PlayReleaseEffect", 0.3f);
            }
        }

        private void PlayReleaseEffect()
        {
            EffectsHelper.PlayEffect(ReleaseEffectID, true);
        }

        private void UpdateHints()
        {
            if(MaxHint != null)
            {
                // The hint is visible only while the slider sits at or above its maxValue.
                MaxHint.SetActive(Slider.value >= Slider.maxValue);
            }
        }
    }
}
