/*
 * Loads the options scene and works its controls: resolution, full screen, a checkbox, a volume
 * slider and the quality buttons. Each test checks that a change reaches the screen or quality
 * settings, the saved prefs, and the labels that show them. One test resets the program loop
 * partway through and loads the scene again to show a saved resolution is read back.
 */
using System.Linq;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    public class OptionsTests : Player
    {
        [Fact]
        public void NextResolutionSavesItsPrefWhichARestartShows()
        {
            Start("Options");
            var options = Find<OptionsViewController>();
            string before = options.ResolutionLabel.text;

            options.NextResolutionClicked();
            Settle();

            // Labels give width and height joined by an asterisk, e.g. 1280*720.
            string chosen = Screen.width + "*" + Screen.height;
            // The next resolution must differ from the starting one.
            Assert.NotEqual(before, chosen);
            Assert.Equal(chosen, options.ResolutionLabel.text);
            Assert.Equal(Screen.width, PlayerPrefsX.GetInt("ScreenResolutionWidth"));
            Assert.Equal(Screen.height, PlayerPrefsX.GetInt("ScreenResolutionHeight"));

            // Resetting the loop here acts as a restart of the program within the same test.
            PlayerLoop.Reset();
            Application.persistentDataPath = DataPath; // a restart reads the prefs file again
            Start("Options");
            Assert.Equal(chosen, Find<OptionsViewController>().ResolutionLabel.text);
        }

        [Fact]
        public void FullScreenToggleSwitchesFullScreen()
        {
            Start("Options");
            var options = Find<OptionsViewController>();
            bool before = Screen.fullScreen;

            options.FullScreenToggle.isOn = !before;
            Settle();

            Assert.Equal(!before, Screen.fullScreen);
            Assert.Equal(!before, options.FullScreenToggle.isOn);
            // Restores full screen so later tests, which run one at a time, start from the same
            // state.
            Screen.fullScreen = before;
        }

        [Fact]
        public void CheckboxWritesItsBoolPref()
        {
            Start("Options");
            // Found by its pref key, since the scene may hold several checkboxes.
            var checkbox = Program.AllObjects().Select(g => g.GetComponent<OptionsCheckbox>())
                .First(c => c != null && c.PlayerPrefsKey == GameConstants.AutoEndMainPhaseKey);
            // Starts at the default, as the emptied data folder holds no prefs.
            Assert.Equal(GameConstants.AutoEndMainPhaseDefaultValue, checkbox.Toggle.isOn);

            // Only isOn is set, with no settle, so the pref must be written by the toggle's change
            // itself.
            checkbox.Toggle.isOn = !checkbox.Toggle.isOn;

            Assert.Equal(!GameConstants.AutoEndMainPhaseDefaultValue, PlayerPrefsX.GetBool(GameConstants.AutoEndMainPhaseKey, GameConstants.AutoEndMainPhaseDefaultValue));
        }

        [Fact]
        public void MusicVolumeSliderReachesTheAudioController()
        {
            Start("Options");
            var slider = Program.AllObjects().Select(g => g.GetComponent<OptionsSlider>())
                .First(s => s != null && s.PlayerPrefsKey == GameConstants.MusicVolumeKey);
            Assert.Equal(GameConstants.MusicVolumeDefaultValue, slider.Slider.value);

            slider.Slider.value = 0.25f;

            Assert.Equal(0.25f, PlayerPrefsX.GetFloat(GameConstants.MusicVolumeKey, GameConstants.MusicVolumeDefaultValue));
            // The volume must also reach the music category of the audio controller.
            Assert.Equal(0.25f, AudioController.GetCategoryVolume(GameConstants.MusicCategory));
        }

        [Fact]
        public void QualityButtonStepsTheQualityLevel()
        {
            Start("Options");
            var quality = Find<Handelabra.ToggleQualityButton>();
            // The modulo wraps to 0 after the last level, e.g. with three levels, level 2 steps to
            // 0.
            int next = (QualitySettings.GetQualityLevel() + 1) % QualitySettings.names.Length;

            quality.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();

            Assert.Equal(next, QualitySettings.GetQualityLevel());
            Assert.Equal(QualitySettings.names[next], quality.ToggleQualityButtonLabel.text);
        }

        [Fact]
        public void IncreaseAndReduceButtonsStepTheQualityLevel()
        {
            Start("Options");
            var quality = Find<Handelabra.ToggleQualityButton>();

            // Two steps up and one down, so level 1 is expected, as from a start at level 0.
            Program.Click("IncreaseButton");
            Program.Click("IncreaseButton");
            Program.Click("ReduceButton");

            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(QualitySettings.names[1], quality.ToggleQualityButtonLabel.text);
            // At level 1 there is a lower level, so Reduce stays enabled.
            Assert.True(quality.ReduceButton.interactable);
        }
    }
}
