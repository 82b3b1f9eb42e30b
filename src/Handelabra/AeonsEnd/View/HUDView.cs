/*
 * Keeps the heads-up display in step with the game controller: the phase caption, Gravehold's life
 * number, the turn tracker and the background. Configure fills all of these from the controller,
 * and the other two methods apply later phase changes and life changes. Each view reference is
 * null-checked, so any of them can be left unassigned.
 */
using Handelabra;
using Handelabra.AeonsEnd;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public class HUDView : MonoBehaviour
    {
        public Image BackgroundImage;
        public TextMeshProUGUI PhaseLabel;
        public TextMeshProUGUI GraveholdLifeLabel;

        public TurnTrackerView TurnTrackerView;
        public GameBackground GameBackground;

        /// <summary>
        /// Both Gravehold life and turn order are read from the controller directly, so calling
        /// this again redraws from current state.
        /// </summary>
        public void Configure(GameController gc)
        {
            UpdatePhaseLabel(gc.StateController);

            if (GraveholdLifeLabel != null)
            {
                GraveholdLifeLabel.text = gc.GraveholdController.Life.ToString();
            }

            if (this.TurnTrackerView != null)
            {
                this.TurnTrackerView.ConfigureTurnTracker(gc.TurnOrderDeck, gc.TurnOrderDiscard);
            }
        }

        /// <summary>
        /// The caption changes only for a null controller or the five listed state types; for any
        /// other state the previous text stays.
        /// </summary>
        public void UpdatePhaseLabel(StateController stateController)
        {
            if (PhaseLabel != null)
            {
                bool isMainPhase = false;
                if (stateController == null
                    || stateController?.State.StateType == StateType.Discard
                    || stateController?.State.StateType == StateType.DrawGraveDice
                    || stateController?.State.StateType == StateType.DrawSpellCards
                    || stateController?.State.StateType == StateType.GraveTwist
                    || stateController?.State.StateType == StateType.MinionAttack)
                {
                    isMainPhase = true;
                }

                if (isMainPhase)
                {
                    // The null controller case gives "Start of Game".
                    PhaseLabel.text = stateController?.Title ?? "Start of Game";
                }
            }
        }

        /// <summary>
        /// The same adjustment goes to the label and to the background, so both show the same life
        /// change.
        /// </summary>
        public void AdjustGraveholdLife(int adjustment, DamageTargetController graveholdController)
        {
            if (GraveholdLifeLabel != null)
            {
                GraveholdLifeLabel.AdjustNumber(adjustment);
            }

            if (this.GameBackground != null)
            {
                // The final true argument is always passed by this view.
                this.GameBackground.AdjustGraveholdLife(adjustment, graveholdController, true);
            }
        }
    }
}
