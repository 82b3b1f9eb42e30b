using System;
using System.IO;
using System.Linq;
using Handelabra.AeonsEnd.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>A fresh start of the program for each test: its own data folder, no objects, the host's scene table.</summary>
    public abstract class Player : IDisposable
    {
        // One data folder for the run, emptied before each test: the program reads its path once, as Unity's never changes.
        protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "AeonsEndTests", Environment.ProcessId.ToString());

        /// <summary>
        /// Each test builds its own instance, so this runs before every test.
        /// </summary>
        protected Player()
        {
            // Removes the previous test's prefs and saves, so no test sees another's values.
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
            // The prefs are read from this path when it is assigned, which is also how the tests
            // stage a restart.
            Application.persistentDataPath = DataPath;
            PlayerLoop.Reset();
            // Registered after the reset, so Start can load scenes by name.
            SceneTable.Register();
        }

        /// <summary>Loads a scene as the host's start does, and lets it settle.</summary>
        protected void Start(string scene)
        {
            SceneManager.LoadScene(scene);
            Settle();
        }

        protected static void Settle(float seconds = 0.5f) { PlayerLoop.RunSeconds(seconds); }

        protected static T Find<T>() where T : Component
        {
            // Null when no object has the component; callers poll on that.
            return Program.AllObjects().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        protected static string[] LoadedScenes()
        {
            return Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
        }

        public void Dispose()
        {
            // Leaves no objects running into the next test, which runs after this one because
            // parallel runs are off.
            PlayerLoop.Reset();
        }
    }
}
