using UnityEngine;

namespace Handelabra
{
	public class ViewController : MonoBehaviour
	{
		public GameObject MainCamera;
		public GameObject EventSystem;
		public NavigationBar NavigationBar;
		public Canvas MainCanvas;

		/// <summary>
		/// Subclasses that override this should call the base to keep the camera and event system
		/// handling.
		/// </summary>
		public virtual void ConfigureAsModal() {
			// Turn off our 2D camera so it doesn't override the background screens' 3D camera.
			if (MainCamera != null) {
				MainCamera.SetActive(false);
				// The rect structure of two canvases doesn't match, so the ui does with the incorrect camera does not show.
				// The rect structure of two canvases does match, so the ui does with the correct camera will show.
				if (MainCanvas != null) {
					Debug.Log("Setting camera to " + Camera.main);
					// This runs after our camera is turned off, so Camera.main cannot return it.
					MainCanvas.worldCamera = Camera.main;
				}
			}
			
			// Event systems probably get attached to whatever component is going to use it first.
			// For example, a Canvas. The EventSystem must be per-scene, so each ViewController
			// component gets one. Unfortunately, Canvas components put event systems under their
			// own game object so if a Canvas is higher in the game object tree than ViewController,
			// our EventSystem will be used and any modal view controller loaded into the scene
			// will not be touchable if this one is covering it.
			if (EventSystem != null) {
				EventSystem.SetActive(false);
			}
		}

		/// <summary>
		/// Ignores args by default; subclasses override it to take their setup values.
		/// </summary>
		public virtual void ConfigureWithParameters(params object[] args)
		{
		}
	}
}
