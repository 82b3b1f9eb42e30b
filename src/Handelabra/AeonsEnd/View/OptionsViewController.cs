/*
 * Drives the resolution and full-screen options: Update redraws the resolution label every frame
 * and mirrors Screen.fullScreen into the toggle, while the previous and next handlers step through
 * a filtered list of screen resolutions. The current resolution comes from the saved width and
 * height preferences when both exist, otherwise from the live screen size, so a saved choice is
 * shown even before the screen has resized. SaveResolution both stores the preferences and applies
 * the resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace Handelabra.AeonsEnd.View
{
    public class OptionsViewController : ViewController
    {
        public Toggle EnableHintsToggle;
        public Toggle FullScreenToggle;
        public TextMeshProUGUI ResolutionLabel;

        /// <summary>
        /// Set only around Update's write to FullScreenToggle, so FullScreenToggled can tell a
        /// programmatic sync from a user click.
        /// </summary>
        private bool _changingToggleFromUpdate;

        void Start()
        {
            Resolution currentRes = GetCurrentResolution();

            IEnumerable<Resolution> availableResolutions = AvailableResolutions();

            Debug.Log("Current resolution: " + currentRes);
            Debug.Log("Available resolutions: " + availableResolutions.ToRecursiveString());
        }

        void Update()
        {
            Resolution currentRes = GetCurrentResolution();
            ResolutionLabel.text = currentRes.width + "*" + currentRes.height;

            // If FullScreenToggled is wired to the toggle's change event, setting isOn here would
            // call it; the flag turns that call into a no-op.
            _changingToggleFromUpdate = true;
            FullScreenToggle.isOn = Screen.fullScreen;
            _changingToggleFromUpdate = false;
        }

        public void EnableHintsToggled()
        {
        }

        public void ResetHintsClicked()
        {
        }

        private GameViewController FindGVC()
        {
            Scene scene = SceneManager.GetActiveScene();
            if(scene.name == "GameView")
            {
                GameObject gameViewControllerObject = scene.GetRootGameObjects().FirstOrDefault(g => g.name == "GameViewController");
                if(gameViewControllerObject != null)
                {
                    return gameViewControllerObject.GetComponent<GameViewController>();
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps resolutions at least 1024 wide and drops later entries with the same width and
        /// height, so modes that differ only in refresh rate appear once; e.g. 1920x1080 at 60 Hz
        /// and at 144 Hz yield one entry. Order follows Screen.resolutions.
        /// </summary>
        private IEnumerable<Resolution> AvailableResolutions()
        {
            List<Resolution> resolutions = new List<Resolution>();

            foreach(var res in Screen.resolutions)
            {
                if(res.width >= 1024 && !resolutions.Any(r => r.width == res.width && r.height == res.height))
                {
                    resolutions.Add(res);
                }
            }

            return resolutions;
        }

        /// <summary>
        /// Returns the position of the entry matching the current width and height, or null when
        /// the current resolution is not in the filtered list, such as a saved width under 1024.
        /// </summary>
        private int? IndexOfCurrentResolution(IEnumerable<Resolution> availableResolutions)
        {
            int? index = null;

            Resolution currentRes = GetCurrentResolution();

            for(int i=0; i < availableResolutions.Count(); i++)
            {
                var res = availableResolutions.ElementAt(i);
                if(res.width == currentRes.width && res.height == currentRes.height)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        private void SaveResolution(Resolution res)
        {
            Debug.Log("Saving resolution " + res.width + " x " + res.height);
            PlayerPrefsX.SetInt(GameConstants.ScreenResolutionWidthKey, res.width);
            PlayerPrefsX.SetInt(GameConstants.ScreenResolutionHeightKey, res.height);
            PlayerPrefsX.Save();
            // Keeps the current full-screen state while changing the size.
            Screen.SetResolution(res.width, res.height, Screen.fullScreen);
        }

        private Resolution GetCurrentResolution()
        {
            Resolution res = new Resolution();

            // Both keys are required; with only one saved, the live screen size is used for both
            // dimensions.
            if(PlayerPrefsX.HasKey(GameConstants.ScreenResolutionWidthKey) && PlayerPrefsX.HasKey(GameConstants.ScreenResolutionHeightKey))
            {
                res.width = PlayerPrefsX.GetInt(GameConstants.ScreenResolutionWidthKey);
                res.height = PlayerPrefsX.GetInt(GameConstants.ScreenResolutionHeightKey);
            }
            else
            {
                res.width = Screen.width;
                res.height = Screen.height;
            }

            return res;
        }

        /// <summary>
        /// Steps back one entry, wrapping from index 0 to the last entry; when the current
        /// resolution is not in the list, it jumps to the first entry.
        /// </summary>
        public void PreviousResolutionClicked()
        {
            IEnumerable<Resolution> availableResolutions = AvailableResolutions();

            int? index = IndexOfCurrentResolution(availableResolutions);

            Debug.LogFormat("Previous clicked: index = {0}", index);

            Resolution newRes;            
            if(index != null)
            {
                int newIndex = index.Value - 1;
                if(newIndex < 0)
                {
                    Debug.Log("Wrapping around to last available resolution");
                    newIndex = availableResolutions.Count() - 1;
                }
                newRes = availableResolutions.ElementAt(newIndex);
            }
            else
            {
                newRes = availableResolutions.First();
            }

            Debug.Log("Changing to previous resolution: " + newRes);
            SaveResolution(newRes);
        }

        /// <summary>
        /// Steps forward one entry, wrapping past the end to index 0; when the current resolution
        /// is not listed, it jumps to the last entry. E.g. with three entries and the current one
        /// at index 2, the next is index 0.
        /// </summary>
        public void NextResolutionClicked()
        {
            IEnumerable<Resolution> availableResolutions = AvailableResolutions();

            int? index = IndexOfCurrentResolution(availableResolutions);

            Debug.LogFormat("Next clicked: index = {0}", index);

            Resolution newRes;
            if(index != null)
            {
                int newIndex = index.Value + 1;
                if(newIndex >= availableResolutions.Count())
                {
                    Debug.Log("Wrapping around to first available resolution");
                    newIndex = 0;
                }
                newRes = availableResolutions.ElementAt(newIndex);
            }
            else
            {
                newRes = availableResolutions.Last();
            }

            Debug.Log("Changing to next resolution: " + newRes);
            SaveResolution(newRes);
        }

        public void FullScreenToggled()
        {
            if(!_changingToggleFromUpdate)
            {
                Screen.fullScreen = FullScreenToggle.isOn;
            }
        }
    }
}
