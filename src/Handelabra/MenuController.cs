using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra {
    /// <summary>
    /// Keeps three stacks: pushed scenes with the root at the bottom, modal scenes loaded
    /// additively on top, and the components listening for the back button. One instance lives
    /// across scene loads.
    /// </summary>
    public class MenuController : MonoBehaviour
    {
        public static MenuController Instance
        {
            get { return _instance; }
        }

        [NonSerialized]
        private Stack<string> PushedViewControllerStack = new Stack<string>();

        [NonSerialized]
        private Stack<string> PresentedModalViewControllerStack = new Stack<string>();

        [NonSerialized]
        private Stack<MonoBehaviour> _backButtonStack = new Stack<MonoBehaviour>();

        [NonSerialized]
        private bool _allowBackButton = true;

        /// <summary>
        /// Null when there is no instance or the pushed stack is empty.
        /// </summary>
        public static string TopViewController
        {
            get
            {
                if (_instance != null && _instance.PushedViewControllerStack.Count > 0)
                {
                    return _instance.PushedViewControllerStack.Peek();
                }
                else return null;
            }
        }

        public string RootViewControllerName { get; private set; }

        private static MenuController _instance;

        /// <summary>
        /// A second copy destroys its own game object, so the first instance and its stacks survive
        /// scene loads.
        /// </summary>
        void Awake() {
            if (_instance != null) {
                Destroy(this.gameObject);
            }
            else {
                _instance = this;
                DontDestroyOnLoad(this);
            }
		}

		/// <summary>
		/// Resets the pushed stack to the active scene each time the component is enabled.
		/// </summary>
		void OnEnable() {
			if (_instance == null) {
				_instance = this;
			}
			SetRootViewController();
		}

		void OnDestroy() {
			if (_instance != this) {
				return;
			}
			_instance = null;
		}

		// Effectively makes back buttons ignore double clicks.
		void LateUpdate() {
			// Cleared once per frame after every Update, so ShouldGoBack returns true to at most
			// one caller per frame.
			_allowBackButton = true;
		}

		/// <summary>
		/// Only in the editor; elsewhere a missing instance just logs a warning and nothing is
		/// pushed.
		/// </summary>
		private static void CreateInstanceInEditorIfNecessary() {
			if (Application.isEditor && Instance == null) {
				GameObject singletonGameObject = new GameObject ("MenuController");
				singletonGameObject.AddComponent<MenuController> ();
			}
		}


		/// <summary>
		/// Replaces the whole pushed stack with the active scene as its only entry.
		/// </summary>
		public static void SetRootViewController() {
			string sceneName = SceneManager.GetActiveScene().name;
			if (Instance != null) {
				if (sceneName != Instance.RootViewControllerName) {
					Instance._SetRootViewController(sceneName);
					AnalyticsHelper.LogScreenVisit(sceneName);
				}
			} else {
				Debug.LogWarning("SetRootViewController called with no MenuController.Instance");
			}
		}

		public static void PushViewController(string levelName) {
			CreateInstanceInEditorIfNecessary();
			if (Instance != null) {
				Instance._PushViewController(levelName);
			} else {
				Debug.LogWarning("PushViewController called with no MenuController.Instance");
			}
		}

		public static void PushViewControllerAdditive(string levelName) {
			CreateInstanceInEditorIfNecessary();
			if (Instance != null) {
				Instance._PushViewControllerAdditive(levelName);
			} else {
				Debug.LogWarning("PushViewControllerAdditive called with no MenuController.Instance");
			}
		}

		public static void GoBack() {
			if (Instance != null) {
				Instance._GoBack();
			} else {
				Debug.LogWarning("GoBack called with no MenuController.Instance");
			}
		}
		
		public static void PopViewController() {
			if (Instance != null) {
				Instance._PopViewController();
			} else {
				Debug.LogWarning("PopViewController called with no MenuController.Instance");
			}
		}
		
		public static void PopToViewController(string levelName) {
			if (Instance != null) {
				Instance._PopToViewController(levelName);
			} else {
				Debug.LogWarning("PopToViewController called with no MenuController.Instance");
			}
		}
		
		public static void PopToRootViewController() {
			if (Instance != null) {
				Instance._PopToRootViewController();
			} else {
				Debug.LogWarning("PopToRootViewController called with no MenuController.Instance");
			}
		}
	
		public static void PresentModalViewController(string sceneName, string vcName = null, params object[] args) {
			CreateInstanceInEditorIfNecessary();
			if (Instance != null) {
				Instance._PresentModalViewController(sceneName, vcName, args);
			} else {
				Debug.LogWarning("PresentModalViewController called with no MenuController.Instance");
			}
		}
	
		public static void DismissModalViewController() {
			if (Instance != null) {
				Instance._DismissModalViewController();
			} else {
				Debug.LogWarning("DismissModalViewController called with no MenuController.Instance");
			}
		}

		private void _SetRootViewController(string levelName) {
			PushedViewControllerStack.Clear();
			PushedViewControllerStack.Push(levelName);
		}

		/// <summary>
		/// Names pass through unchanged.
		/// </summary>
		public static string GetActualLevelName(string levelName) {
			return levelName;
		}

		/// <summary>
		/// The name is pushed before the load, and a Single load replaces every loaded scene,
		/// including any additive ones.
		/// </summary>
		private void _PushViewController(string levelName) {
			levelName = GetActualLevelName(levelName);
			AnalyticsHelper.LogScreenVisit(levelName);
			PushedViewControllerStack.Push(levelName);
			SceneManager.LoadScene(levelName, LoadSceneMode.Single);
		}

		/// <summary>
		/// The entry is pushed like any other, so a later pop reloads the scene beneath it with a
		/// Single load.
		/// </summary>
		private void _PushViewControllerAdditive(string levelName) {
			levelName = GetActualLevelName(levelName);
			AnalyticsHelper.LogScreenVisit(levelName);
			PushedViewControllerStack.Push(levelName);
			SceneManager.LoadScene(levelName, LoadSceneMode.Additive);
		}

		/// <summary>
		/// Modals are dismissed before any pushed scene is popped, and the root (the last remaining
		/// entry) is never popped.
		/// </summary>
		private void _GoBack() {
			if (PresentedModalViewControllerStack.Count > 0) {
				// We are showing a modal view controller, dismiss it
				_DismissModalViewController();
			} else if (PushedViewControllerStack.Count > 1) {
				_PopViewController();
			} else {
				Debug.LogWarning("GoBack called with nothing to go back to!");
			}
		}
		
		/// <summary>
		/// Needs at least two entries: with one, the Peek after the Pop throws
		/// InvalidOperationException. Only GoBack checks this.
		/// </summary>
		private void _PopViewController() {
			PushedViewControllerStack.Pop();
			string levelName = PushedViewControllerStack.Peek();
			AnalyticsHelper.LogScreenVisit(levelName);
			SceneManager.LoadScene(levelName, LoadSceneMode.Single);
		}
		
		/// <summary>
		/// Pops until levelName is on top and reloads it. Contains guarantees the loop stops before
		/// the stack empties. With A, B, C (C on top), popping to A removes C and B. If levelName
		/// is already on top, it is reloaded.
		/// </summary>
		private void _PopToViewController(string levelName) {
			levelName = GetActualLevelName(levelName);

			if (PushedViewControllerStack.Contains(levelName)) {
				string top = PushedViewControllerStack.Peek();
				while (top != levelName && PushedViewControllerStack.Count > 0) {
					PushedViewControllerStack.Pop();
					top = PushedViewControllerStack.Peek();
				}
				AnalyticsHelper.LogScreenVisit(levelName);
				SceneManager.LoadScene(levelName, LoadSceneMode.Single);
			} else {
				Debug.LogWarning("Cannot pop to view controller " + levelName + " because it is not in the stack.");
			}
		}

		/// <summary>
		/// Pops everything but the bottom entry; an empty stack makes Peek throw.
		/// </summary>
		private void _PopToRootViewController() {
			while (PushedViewControllerStack.Count > 1) {
				PushedViewControllerStack.Pop();
			}
			string levelName = PushedViewControllerStack.Peek();
			AnalyticsHelper.LogScreenVisit(levelName);
			SceneManager.LoadScene(levelName, LoadSceneMode.Single);
		}

		/// <summary>
		/// A null or empty vcName becomes sceneName + "ViewController", so "Shop" looks for
		/// "ShopViewController".
		/// </summary>
		private void _PresentModalViewController(string sceneName, string vcName = null, params object[] args) {
			if (String.IsNullOrEmpty(vcName))
			{
				vcName = sceneName + "ViewController";
			}
			StartCoroutine(_PresentModalViewControllerCoroutine(sceneName, vcName, args));
		}
		
		/// <summary>
		/// Runs over several frames; the yield waits until the additive load has finished.
		/// </summary>
		IEnumerator _PresentModalViewControllerCoroutine(string sceneName, string vcName, params object[] args) {
			yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			Scene scene = SceneManager.GetSceneByName(sceneName);
			if (scene.IsValid() && scene.isLoaded) {
				// Find ViewController inside game objects. We used to require a specific game object is named
				// FooViewController, but we want the name to be more flexible so that you can have prefabs
				// with multiple instances in them.
				GameObject vcObject = scene.GetRootGameObjects().Where(o => o.name == vcName).FirstOrDefault();
				if (vcObject != null) {
					ViewController vc = vcObject.GetComponent<ViewController>();
					if (vc != null) {
						// Configure the ViewController. Note that we are leaving the scene
						// loaded, so that the Start method will run, and the user will see
						// the modal. We don't want to unload a scene that forces a user input,
						// then show another scene once the first one is unloaded, because that
						// second scene could flash once before the first is unloaded.
						// Then remember that we have this modal open so that we can dismiss
						// it later. We do NOT want to make "present modal" actually push a view
						// controller and then pop a view controller, because then we would lose
						// the information about the top level screen.
		
						vc.ConfigureAsModal();
						vc.ConfigureWithParameters(args);
						// Recorded only after configuration succeeds, so GoBack only dismisses a
						// modal that was fully presented.
						PresentedModalViewControllerStack.Push(sceneName);
					} else {
						Debug.LogError("ViewController game object does not have a ViewController component: " + sceneName, vcObject);
					}
				} else {
					Debug.LogError("Could not find ViewController in scene root game objects: " + sceneName);
				}
			} else {
				Debug.LogError("Could not load scene: " + sceneName);
			}
		}
	
		private void _DismissModalViewController() {
			// Last presented is dismissed first. Pop throws on an empty stack; GoBack checks the
			// count, the public DismissModalViewController does not. The unload is not awaited.
			string sceneName = PresentedModalViewControllerStack.Pop();
			SceneManager.UnloadSceneAsync(sceneName);
		}

		/// <summary>
		/// From the device's back button, we call the MenuController, which maintains a stack of
		/// components (MonoBehaviours) that are listening for a back press. MonoBehaviours do not
		/// follow the normal view controller stack. This way the ViewController
		/// can just be about view loading, and not about handling the back button. Also, this way something
		/// can handle the back button without needing to have a ViewController loaded (e.g. an in game popup
		/// that presses the back button when dismissed, but needs no scene change).
		/// 
		/// Handlers use these methods:
		/// 
		/// * RegisterForBackButton: OnEnable of component
		/// * Update: "if (MenuController.ShouldGoBack(this))"
		/// * UnregisterForBackButton: OnDisable of component
		/// </summary>
		public static void RegisterForBackButton(MonoBehaviour handler) {
			if (Instance != null) {
				Instance._RegisterForBackButton(handler);
			}
		}
		
		public static void UnregisterForBackButton(MonoBehaviour handler) {
			if (Instance != null) {
				Instance._UnregisterForBackButton(handler);
			}
		}
		
		public static bool ShouldGoBack(MonoBehaviour handler) {
			return Instance != null && Instance._ShouldGoBack(handler);
		}
		
		private void _RegisterForBackButton(MonoBehaviour handler) {
			// No duplicate check: a handler registered twice sits on the stack twice.
			_backButtonStack.Push(handler);
		}
		
		private void _UnregisterForBackButton(MonoBehaviour handler) {
			if (_backButtonStack.Count > 0) {
				if (handler == _backButtonStack.Peek()) {
					_backButtonStack.Pop();
				} else {
					Debug.LogWarning("UnregisterForBackButton called with object not on top: " + handler.name, handler);
					// A Stack enumerates from the top, so Reverse is needed for the rebuilt stack
					// to keep its order. For bottom-to-top A, B, C, removing B enumerates C, A;
					// reversing gives A, C, so C stays on top. Every occurrence of handler is
					// removed.
					_backButtonStack = new Stack<MonoBehaviour>(_backButtonStack.Where(o => o != handler).Reverse());
				}
			} else {
				Debug.LogWarning("UnregisterForBackButton called with an empty stack: " + handler.name, handler);
			}
		}
	
		private bool _ShouldGoBack(MonoBehaviour handler) {
			// Only the top handler sees the press, and only once before the next LateUpdate.
			if (_allowBackButton && AndroidHelper.IsBackButtonPressed() && _backButtonStack.Count > 0 && handler == _backButtonStack.Peek()) {
				_allowBackButton = false;
				return true;
			}
			return false;
		}				
	}
}
