/*
 * Keeps a single component that carries game-over data, such as the GameOverAction, across scene
 * loads when asked, exposing the latest one through Instance.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;


namespace Handelabra.AeonsEnd.View
{
	public class EndGameDataContainer : MonoBehaviour
	{
		public static EndGameDataContainer Instance { get; private set; }

		[System.NonSerialized]
		public GameOverAction GameOverAction;

		[System.NonSerialized]
		public GameObject NemesisSpecialPanel;

        public bool SocialRecorded = false;

        public static EndGameDataContainer CreateInstance(bool dontDestroy = false)
		{
			if (Instance != null)
			{
				// Unity's Destroy is deferred, so the old object's OnDestroy runs after the new
				// Instance is set; the identity check there stops it from clearing the new one.
				Destroy(Instance.gameObject);
				Instance = null;
			}

			var go = new GameObject("EndGameDataContainer");
			Instance = go.AddComponent<EndGameDataContainer>();
			if (dontDestroy)
			{
				DontDestroyOnLoad(go);
			}
			return Instance;
		}

		private void Awake()
		{
			// AddComponent runs Awake at once, so Instance is already set before CreateInstance
			// assigns it again.
			Instance = this;
		}

		private void OnDestroy()
		{
			if (this == Instance)
			{
				Instance = null;
			}
		}
	}
}
