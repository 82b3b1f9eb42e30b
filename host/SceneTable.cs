using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra.AeonsEnd.Host
{
    /// <summary>
    /// What the scenes hold beyond their root controller's fields, which scene files would have said:
    /// the root class of a scene not named "&lt;Scene&gt;ViewController", the objects placed beside it,
    /// and which asset type Resources.Load finds at a path.
    /// </summary>
    public static class SceneTable
    {
        private static readonly Dictionary<string, Type> RootTypes = new Dictionary<string, Type>
        {
            { "GameView", typeof(GameViewController) },
        };

        private static readonly Dictionary<string, Type[]> RootObjects = new Dictionary<string, Type[]>
        {
            { "MainMenu", new[] { typeof(MenuController) } },
        };

        // Objects a scene starts with switched off: popups and panels that its scripts show.
        private static readonly Dictionary<string, string[]> Inactive = new Dictionary<string, string[]>
        {
            { "SplashScreen", new[] { "LicenseErrorPanel", "DownloadPanel", "DownloadRetryButton" } },
            { "MainMenu", new[] { "TutorialPopup", "QuitConfirmPopup", "AbandonContinuePanel" } },
        };

        private static readonly Dictionary<string, Type> Assets = new Dictionary<string, Type>
        {
            { "CardViewPrefabs", typeof(CardViewPrefabs) },
            { "AudioController", typeof(AudioController) },
        };

        public static void Register()
        {
            SceneManager.rootTypeOf = name => RootTypes.TryGetValue(name, out var type) ? type : null;
            SceneManager.onBuildScene = (scene, root) =>
            {
                if (RootObjects.TryGetValue(scene.name, out var types))
                {
                    foreach (var type in types) SceneManager.CreateRoot(scene, type.Name).AddComponent(type);
                }
                // A navigation bar's back button carries the BackButton script, which answers the back key.
                foreach (var bar in root.GetComponentsInChildren<NavigationBar>(true).Where(b => b.BackButton != null))
                {
                    bar.BackButton.gameObject.AddComponent<BackButton>();
                }
                if (Inactive.TryGetValue(scene.name, out var names))
                {
                    foreach (var t in root.GetComponentsInChildren<Transform>(true).Where(t => names.Contains(t.name))) t.gameObject.SetActive(false);
                }
            };
            Resources.typeAt = path => Assets.TryGetValue(path, out var type) ? type : null;
        }
    }
}
