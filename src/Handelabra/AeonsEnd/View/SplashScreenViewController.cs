using Handelabra.AeonsEnd.Engine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.CrashReportHandler;

namespace Handelabra.AeonsEnd.View
{
    public class SplashScreenViewController : MonoBehaviour
    {
        public Camera Camera;
        public Canvas Canvas;
        public Image BlockingImage;
        public float FadeDuration, BreachViewFadeDuration = 0.5f;
        public GameObject LicenseErrorPanel;
        public Text LicenseErrorLabel;
        public GameObject LicenseRetryButton;
        public Text LicenseStoreButtonLabel;
        public GameObject VersionLabel;
        public Text StatusLabel;
        public GameObject DownloadRetryButton;
        public GameObject DownloadPanel;
        public TextAsset ServiceBinder;

        public BreachView BreachView;
        public CanvasGroup BreachViewCanvasGroup;

        private string _initialScene, _storeURL;

        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("System Information: " + Environment.NewLine + BuildInfo.GetSystemInformationText(false));

#if !UNITY_EDITOR
            if(Application.genuineCheckAvailable && !Application.genuine)
            {
                ShowGenuineError();
                return;
            }
#endif

            _initialScene = "MainMenu";

            AnalyticsHelper.Initialize();
            AnalyticsHelper.LogStartupEvent(BuildInfo.Platform, BuildInfo.Store, BuildInfo.IsProduction, BuildInfo.IsBeta);
            
            
            // setting user metadata for crash reports. don't want to pass this along to Unity since the rest of metadata is based on script so separate
            CrashReportHandler.SetUserMetadata("hgiPlatform", BuildInfo.Platform);
            CrashReportHandler.SetUserMetadata("hgiStore", BuildInfo.Store);
            CrashReportHandler.SetUserMetadata("hgiBuildType", BuildInfo.BuildType);

            if (PlayerPrefs.HasKey(GameConstants.ScreenResolutionWidthKey) && PlayerPrefs.HasKey(GameConstants.ScreenResolutionHeightKey))
            {
                Screen.SetResolution(PlayerPrefs.GetInt(GameConstants.ScreenResolutionWidthKey), PlayerPrefs.GetInt(GameConstants.ScreenResolutionHeightKey), Screen.fullScreen);
            }

            if (QualitySettings.GetQualityLevel() == 0 && !PlayerPrefsX.HasKey("QualityResetCheck"))
            {
                Debug.Log("Resetting quality level to 3");
                QualitySettings.SetQualityLevel(3, true);
                PlayerPrefsX.SetInt("QualityResetCheck", 1);
            }
            BreachView.UpdateOverlays(null, false);
            BreachViewCanvasGroup.DOFade(1f, BreachViewFadeDuration).SetDelay(0.1f);

            StartCoroutine(LoadInitialScene(true));
        }

        // Update is called once per frame
        void Update()
        {

        }

        IEnumerator LoadInitialScene(bool allowDownloadOBB)
        {
            yield return new WaitForSeconds(BreachViewFadeDuration);

            var loadOperation = SceneManager.LoadSceneAsync(_initialScene, LoadSceneMode.Additive);

            yield return loadOperation;

            var scene = SceneManager.GetSceneByName(_initialScene);
            if(scene.isLoaded)
            {
                SceneManager.SetActiveScene(scene);

                if(MenuController.Instance != null)
                {
                    MenuController.SetRootViewController();

                    yield return null;

                    // hide the breach view and wait for its fade to finish before disabling this GameObject's canvas and camera
                    BreachViewCanvasGroup.DOFade(0, BreachViewFadeDuration);

                    yield return new WaitForSeconds(BreachViewFadeDuration);

                    Canvas.gameObject.SetActive(false);
                    Camera.gameObject.SetActive(false);
                    var canvas = scene.GetRootGameObjects().FirstOrDefault(g => g.name == "Foreground Canvas");
                    if(canvas != null)
                    {
                        canvas.SetActive(true);
                        var image = canvas.transform.GetChild(0).GetComponent<Image>();
                        if(image != null)
                        {
                            Debug.Log("Found fade image!", image);
                            image.DOFade(0, FadeDuration);
                            yield return new WaitForSeconds(FadeDuration);
                        }
                        else
                        {
                            Debug.LogWarning("MainMenu fade image is null");
                        }
                        canvas.SetActive(false);
                    }
                    else
                    {
                        Debug.LogWarning("MainMenu canvas is null");
                    }

                    SceneManager.UnloadSceneAsync("SplashScreen");
                }
                else
                {
                    Debug.LogWarning("MenuController instance is null, means MainMenu did not actually load!");
                }
            }
            else
            {
                Debug.LogWarning("Could not load initial scene: " + _initialScene);
            }
        }

        private void ShowGenuineError()
        {
            LicenseErrorPanel.SetActive(true);
            LicenseRetryButton.SetActive(false);
            VersionLabel.SetActive(true);
            LicenseErrorLabel.text = "The game cannot start because it may be corrupted. Please download it again ";
            LicenseErrorLabel.text += "via a link from our website.";
            LicenseStoreButtonLabel.text = "Website";
            _storeURL = "http://card-game-site.example";
        }

        private IEnumerator TryLoadingScene()
        {
            Debug.Log("TryLoadingScene");
            while (true)
            {
                yield return StartCoroutine(LoadInitialScene(false));
                yield return new WaitForSeconds(0.5f);
            }
        }

        public void RetryDownload()
        {
        }

        public void RetryLicenseCheck()
        {
        }

        public void VisitStoreLink()
        {
            Application.OpenURL(_storeURL);
        }
    }
}
