using UnityEngine.SceneManagement;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The "Loading" scene, pushed to start a game: it loads the game scene, which sets the game up
    /// from NewGameDataContainer (or the continue save).
    /// </summary>
    public class LoadingViewController : ViewController
    {
        private void Start()
        {
            // Loads in single mode, so this loading scene is unloaded once GameView is in.
            SceneManager.LoadScene("GameView");
        }
    }
}
