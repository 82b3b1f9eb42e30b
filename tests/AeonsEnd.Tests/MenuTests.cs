/*
 * Drives the program's menu scenes through the Player base: each test loads a scene with Start,
 * lets frames run with Settle, then inspects view controllers found among live objects and the
 * scene list from LoadedScenes. MenuController is reached through static members, so pushes, pops,
 * modal presents and dismissals within one test build on each other in order. Each test relies on
 * the base constructor having emptied the data folder and reset the loop, so it starts with no
 * saved data.
 */
using System.Linq;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    public class MenuTests : Player
    {
        [Fact]
        public void SplashRefusesToStartWithoutAGenuineLicence()
        {
            Start("SplashScreen");
            // Two seconds of frames rather than the default half second, so the splash screen's
            // startup has time to run before the licence panel is inspected.
            Settle(2f);

            var splash = Find<SplashScreenViewController>();
            Assert.True(splash.LicenseErrorPanel.activeSelf);
            Assert.Contains("cannot start", splash.LicenseErrorLabel.text);
            // Only the splash scene is loaded, so no later scene followed the failed check.
            Assert.Equal(new[] { "SplashScreen" }, LoadedScenes());
        }

        [Fact]
        public void MainMenuStartsWithoutContinueWhenThereIsNoSave()
        {
            // The base constructor emptied the data folder, so there is no save here, which is the
            // case the hidden Continue button depends on.
            Start("MainMenu");

            var menu = Find<MainMenuViewController>();
            Assert.NotNull(menu);
            Assert.False(menu.ContinueButton.gameObject.activeSelf);
            Assert.False(menu.QuitConfirmPopup.activeSelf);
            Assert.Equal("MainMenu", MenuController.TopViewController);
        }

        [Fact]
        public void AMainMenuButtonPushesItsScreen()
        {
            Start("MainMenu");

            // Goes through the host's click by object name rather than a controller method, so the
            // button's own wiring is exercised.
            Handelabra.AeonsEnd.Host.Program.Click("OptionsButton");
            Settle();

            // A push replaces the main menu scene, so Options is the only scene loaded.
            Assert.Equal(new[] { "Options" }, LoadedScenes());
            Assert.Equal("Options", MenuController.TopViewController);
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            Start("MainMenu");
            bool quit = false;
            Application.quitting += () => quit = true;

            // Nothing settles between this call and the assert, so the flag is set only if
            // QuitClicked raises Application.quitting at once.
            Find<MainMenuViewController>().QuitClicked();

            Assert.True(quit);
        }

        [Fact]
        public void ScreenStackPushesPopsPresentsDismissesAndGoesBack()
        {
            Start("MainMenu");

            MenuController.PushViewController("Options");
            Settle();
            Assert.Equal(new[] { "Options" }, LoadedScenes());
            Assert.Equal("Options", MenuController.TopViewController);
            Assert.NotNull(MenuController.Instance);

            MenuController.PopViewController();
            Settle();
            Assert.Equal(new[] { "MainMenu" }, LoadedScenes());

            // A modal is loaded on top of the main menu, leaving both scenes loaded, and the
            // presented screen's own main camera is off.
            MenuController.PresentModalViewController("Options");
            Settle();
            Assert.Equal(new[] { "MainMenu", "Options" }, LoadedScenes());
            Assert.False(Find<OptionsViewController>().MainCamera.activeSelf);

            MenuController.DismissModalViewController();
            Settle();
            Assert.Equal(new[] { "MainMenu" }, LoadedScenes());

            MenuController.PushViewController("Options");
            Settle();
            // Escape after a push returns to the main menu, as PopViewController did above.
            Input.PressKey(KeyCode.Escape);
            Settle();
            Assert.Equal(new[] { "MainMenu" }, LoadedScenes());
            Assert.Equal("MainMenu", MenuController.TopViewController);

            // Back with only the root on the stack leaves it there.
            MenuController.GoBack();
            Settle();
            Assert.Equal(new[] { "MainMenu" }, LoadedScenes());
            Assert.Equal("MainMenu", MenuController.TopViewController);
        }

        [Fact]
        public void BackIsIgnoredByAHandlerEnabledBeforeTheMenuControllerExisted()
        {
            // Options is loaded before any MenuController exists, so its back handler is enabled
            // first; the controller is then created by hand.
            Start("Options");
            new GameObject("MenuController").AddComponent<MenuController>();
            Settle();
            // Marks the log length so only lines written after this point are checked for
            // exceptions.
            int logged = Debug.History.Count;

            Input.PressKey(KeyCode.Escape);
            Settle();

            Assert.DoesNotContain(Debug.History.Skip(logged), line => line.StartsWith("Exception: "));
            Assert.Equal(new[] { "Options" }, LoadedScenes());
        }
    }
}
