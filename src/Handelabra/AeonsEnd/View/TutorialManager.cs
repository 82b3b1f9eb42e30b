/*
 * Runs a scripted tutorial from game events: RunState on a new game state,
 * HandleDidProcessActivation after an activation, and HandleDidPerformGameAction after an action.
 * Each may queue popups that the model looks up by state type, activation type name or action type
 * name. Popups show one at a time, first in first out, and CurrentPopup is the one on screen.
 * Starting a moment queues its own popups. Ending it removes highlights, marks the moment finished
 * and drops only that moment's queued popups. EnableTutorial(true) must come first, because it
 * loads the model and every handler returns early without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    /// <summary>
    /// The guided tutorial in the game screen. It follows the tutorial script (TutorialDataModel): for each turn and state of
    /// the game, the moments that start and end on the game's conditions. While a moment runs, its popups show one after
    /// another, the activations it prevents are held back by the GameViewController, and the ones it names are highlighted.
    /// The guided portion is complete once the script's last guided popup shows or its turns are played.
    /// </summary>
    public class TutorialManager : MonoBehaviour
    {
        #region Editor Fields

        /// <summary>
        /// UpdatePopup null-checks each of these, so any left unassigned is simply skipped.
        /// </summary>
        public GameObject TutorialPanel;
        public TextMeshProUGUI TutorialLabel;
        public Button TutorialOkButton;

        #endregion

        #region Properties

        public const string TutorialDataPath = "Tutorial/TutorialData";

        /// <summary>
        /// Gates every public handler; while false they do nothing and report no change.
        /// </summary>
        public bool IsTutorialEnabled { get; private set; }
        /// <summary>
        /// Set by CheckGuidedComplete or when a popup marked IsLastGuided is shown; nothing here
        /// sets it back to false.
        /// </summary>
        public bool IsGuidedPortionComplete { get; private set; }
        public TutorialMoment CurrentMoment { get; private set; }
        public TutorialPopup CurrentPopup { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Stays null if the resource fails to load, which keeps the tutorial inert and lets
        /// CheckGuidedComplete treat the guided portion as complete.
        /// </summary>
        private TutorialDataModel _model;
        /// <summary>
        /// Null whenever the current game state has no scripted entry, so no moment can start until
        /// the next state change.
        /// </summary>
        private TutorialState _currentState;
        /// <summary>
        /// Never cleared, not even by disabling; HandleDidPerformGameAction consults it so a moment
        /// that has ended is not started again.
        /// </summary>
        private readonly HashSet<TutorialMoment> _finishedMoments = new HashSet<TutorialMoment>();
        private readonly Queue<TutorialPopup> _popupQueue = new Queue<TutorialPopup>();
        /// <summary>
        /// Marks which queued or shown popups came from the current moment; EndMoment uses it to
        /// drop them, then empties it.
        /// </summary>
        private readonly HashSet<TutorialPopup> _momentPopups = new HashSet<TutorialPopup>();
        /// <summary>
        /// Keeps each highlighted activation's view so EndMoment can switch the effect off again; a
        /// repeated activation overwrites its entry.
        /// </summary>
        private readonly Dictionary<Activation, ActivationView> _highlightedActivations = new Dictionary<Activation, ActivationView>();
        /// <summary>
        /// Reset on every ShowNextPopup, so only the popup shown at the time can be shrunk.
        /// </summary>
        private bool _isPopupShrunk;

        #endregion

        #region Methods

        private void Awake()
        {
            // CurrentPopup is still null here, so this hides the panel, label and button at start.
            UpdatePopup();
        }

        public static TutorialDataModel LoadTutorialData()
        {
            TextAsset asset = Resources.Load<TextAsset>(TutorialDataPath);
            if (asset == null)
            {
                Debug.LogError("Could not load the tutorial script: " + TutorialDataPath);
                return null;
            }
            return new TutorialDataModel(asset.text);
        }

        public void EnableTutorial(bool enable)
        {
            IsTutorialEnabled = enable;

            if (enable)
            {
                if (_model == null)
                {
                    // Loaded once; turning the tutorial off and on again reuses the same model.
                    _model = LoadTutorialData();
                }
            }
            else
            {
                // Removes highlights and records the moment as finished, then clears the queue and
                // the popup on screen, so the panel hides; finished moments are kept.
                EndMoment();
                _currentState = null;
                _popupQueue.Clear();
                CurrentPopup = null;
                UpdatePopup();
            }
        }

        public void CheckGuidedComplete(Game game)
        {
            // For example, with NumberOfTurns 3, a game at TurnIndex 3 or later counts as
            // complete, but a null game with a loaded model changes nothing.
            if (_model == null || (game != null && game.TurnIndex >= _model.NumberOfTurns))
            {
                IsGuidedPortionComplete = true;
            }
        }

        /// <summary>Takes up the tutorial at the game's current state: its scripted state, and the moment that starts it.</summary>
        public void RunState(StateController stateController)
        {
            // Runs before the enabled check, so a state change always ends the running moment.
            EndMoment();
            _currentState = null;

            if (!IsTutorialEnabled || _model == null || stateController == null)
            {
                return;
            }

            GameController gameController = stateController.GameController;
            CheckGuidedComplete(gameController.Game);

            // The state's popup is queued as a general popup, so it outlives the moment that
            // starts next.
            QueuePopup(_model.GetPopup(state: stateController.StateType), false);

            _currentState = _model.GetTutorialState(stateController);
            if (_currentState != null)
            {
                StartMoment(_currentState.GetApplicableMoment(gameController, true));
            }
        }

        public bool ShouldPreventActivation(Activation activation)
        {
            return IsTutorialEnabled && CurrentMoment != null && CurrentMoment.ShouldPreventActivation(activation);
        }

        public void HandleDidProcessActivation(Activation activation, ActivationView view)
        {
            if (!IsTutorialEnabled || _model == null)
            {
                return;
            }

            if (CurrentMoment != null && view != null && CurrentMoment.ShouldHighlightActivation(activation))
            {
                view.ShowTutorialEffect(activation, true);
                _highlightedActivations[activation] = view;
            }

            // Queued whether or not a moment runs, keyed by the activation's type name.
            QueuePopup(_model.GetPopup(activation: activation.GetType().Name), false);
        }

        /// <summary>Follows the game: a new state takes up its script; a moment whose end condition is met ends and the next
        /// applicable one starts. Returns whether the moment changed, so held back activations are looked at again.</summary>
        public bool HandleDidPerformGameAction(GameAction action)
        {
            if (!IsTutorialEnabled || _model == null)
            {
                return false;
            }

            GameController gameController = action.GameController;
            bool momentChanged = false;

            if (action is ChangeStateAction)
            {
                // A state change always reports a moment change, even if the new state has no
                // scripted moment.
                RunState(gameController.StateController);
                momentChanged = true;
            }
            else if (gameController != null)
            {
                // Ending and picking the next moment happen in the same call, so one action can
                // swap moments.
                if (CurrentMoment != null && CurrentMoment.ShouldEnd(gameController))
                {
                    EndMoment();
                    momentChanged = true;
                }

                if (CurrentMoment == null && _currentState != null)
                {
                    TutorialMoment next = _currentState.GetApplicableMoment(gameController, false);
                    // If the applicable moment has already finished, none starts, and none can
                    // start here until RunState begins a new state.
                    if (next != null && !_finishedMoments.Contains(next))
                    {
                        StartMoment(next);
                        momentChanged = true;
                    }
                }
            }

            // Queued after any new moment's popups, so it shows after them.
            QueuePopup(_model.GetPopup(action: action.GetType().Name), false);

            return momentChanged;
        }

        private void StartMoment(TutorialMoment moment)
        {
            CurrentMoment = moment;
            if (moment == null)
            {
                return;
            }

            Debug.Log("Tutorial moment: " + moment.Name);
            // Copied with ToList so the popups are enumerated once, before any of them is queued.
            foreach (TutorialPopup popup in moment.GetPopups().ToList())
            {
                QueuePopup(popup, true);
            }
        }

        private void EndMoment()
        {
            foreach (KeyValuePair<Activation, ActivationView> highlighted in _highlightedActivations)
            {
                if (highlighted.Value != null)
                {
                    highlighted.Value.ShowTutorialEffect(highlighted.Key, false);
                }
            }
            _highlightedActivations.Clear();

            if (CurrentMoment != null)
            {
                Debug.Log("Tutorial moment ended: " + CurrentMoment.Name);
                _finishedMoments.Add(CurrentMoment);
                CurrentMoment = null;
            }

            // The moment's popups go with it; popups of the whole tutorial stay until they are dismissed.
            List<TutorialPopup> remaining = _popupQueue.Where(p => !_momentPopups.Contains(p)).ToList();
            _popupQueue.Clear();
            foreach (TutorialPopup popup in remaining)
            {
                _popupQueue.Enqueue(popup);
            }

            // Checked before the set is cleared below; if the popup on screen belongs to the
            // moment, the next remaining general popup replaces it, or the panel hides.
            if (CurrentPopup != null && _momentPopups.Contains(CurrentPopup))
            {
                ShowNextPopup();
            }
            _momentPopups.Clear();
        }

        #endregion

        #region Popups

        private void QueuePopup(TutorialPopup popup, bool belongsToMoment)
        {
            if (popup == null)
            {
                return;
            }

            // WillBeShown marks it as waiting; ShowNextPopup clears that and sets HasBeenShown.
            popup.WillBeShown = true;
            if (belongsToMoment)
            {
                _momentPopups.Add(popup);
            }
            _popupQueue.Enqueue(popup);

            if (CurrentPopup == null)
            {
                ShowNextPopup();
            }
            else
            {
                // Refreshed even while another popup shows, because whether the OK button appears
                // depends on the queue count.
                UpdatePopup();
            }
        }

        private void ShowNextPopup()
        {
            // An empty queue yields null, which hides the panel.
            CurrentPopup = _popupQueue.Count > 0 ? _popupQueue.Dequeue() : null;
            _isPopupShrunk = false;

            if (CurrentPopup != null)
            {
                CurrentPopup.WillBeShown = false;
                CurrentPopup.HasBeenShown = true;
                if (CurrentPopup.IsLastGuided)
                {
                    IsGuidedPortionComplete = true;
                }
            }

            UpdatePopup();
        }

        private void UpdatePopup()
        {
            bool show = CurrentPopup != null;

            if (TutorialPanel != null)
            {
                TutorialPanel.SetActive(show);
            }

            if (TutorialLabel != null)
            {
                TutorialLabel.gameObject.SetActive(show);
                // Uses the portrait text when the screen is taller than wide, for example 1080 by
                // 1920.
                TutorialLabel.text = show ? (Screen.height > Screen.width ? CurrentPopup.PortraitText : CurrentPopup.Text) : "";
            }

            if (TutorialOkButton != null)
            {
                // A moment's last popup that is not modal stays until the moment ends.
                bool waitsForMoment = show && !CurrentPopup.IsModal && _popupQueue.Count == 0 && _momentPopups.Contains(CurrentPopup);
                // The button is hidden both while the popup is shrunk and while a non-modal last
                // moment popup waits for its moment to end.
                TutorialOkButton.gameObject.SetActive(show && !_isPopupShrunk && !waitsForMoment);
            }
        }

        public void TutorialOkClicked()
        {
            if (CurrentPopup == null)
            {
                return;
            }

            // Shrinking applies only to the moment's last popup with nothing queued behind it;
            // every other popup just advances the queue.
            if (CurrentPopup.ShrinkAfter && _popupQueue.Count == 0 && _momentPopups.Contains(CurrentPopup))
            {
                // Kept as a small reminder until its moment ends.
                _isPopupShrunk = true;
                UpdatePopup();
            }
            else
            {
                ShowNextPopup();
            }
        }

        #endregion
    }
}
