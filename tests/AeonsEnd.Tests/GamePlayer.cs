using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Host;
using Handelabra.AeonsEnd.View;
using UnityEngine;

namespace Handelabra.AeonsEnd.Tests
{
    /// <summary>A game started from the main menu as the player would, and played through the game screen's own views.</summary>
    public abstract class GamePlayer : Player
    {
        /// <summary>
        /// These are nine supply piles. GameChoiceTests compares them in this order with the game's
        /// piles, while analytics compares them sorted.
        /// </summary>
        protected static readonly string[] Supply =
        {
            SupplyDeckIdentity.Crux, SupplyDeckIdentity.Tools, SupplyDeckIdentity.Protection, SupplyDeckIdentity.Time, SupplyDeckIdentity.Force,
            SupplyDeckIdentity.Fire, SupplyDeckIdentity.Vitality, SupplyDeckIdentity.Ruin, SupplyDeckIdentity.Metamorphosis,
        };

        protected GameViewController View;
        /// <summary>
        /// This reads through View each time, so after View is reassigned (on continue) Game and
        /// Mage follow the new game.
        /// </summary>
        protected GameController Game { get { return View.GameController; } }
        /// <summary>
        /// Only one mage is ever started, so the first mage is the mage.
        /// </summary>
        protected MageController Mage { get { return Game.MageControllers.First(); } }

        /// <summary>One mage (Akash) against a nemesis whose deck is the given cards (Gravehold strikes when none are given).</summary>
        protected void StartGame(params string[] nemesisCards)
        {
            // The tutorial popup and the end-main-phase confirmation are turned off so that no
            // dialog waits for a press.
            PlayerPrefsX.SetBool("PreventTutorialPopup", true);
            PlayerPrefsX.SetBool(GameConstants.ConfirmEndMainPhaseKey, false);
            Start("MainMenu");
            // The setup is filled in before Loading is pushed, so the game starts with it.
            var data = NewGameDataContainer.CreateInstance(true);
            data.Nemesis = NemesisIdentity.AstralMaw;
            data.Mages.Add(MageIdentity.Akash);
            data.SupplyCards.AddRange(Supply);
            // With no cards given, the nemesis deck is six copies of BasicBashCopy.
            data.NemesisCards = (nemesisCards.Length > 0 ? nemesisCards : Enumerable.Repeat(CardIdentity.BasicBashCopy, 6)).ToList();
            MenuController.PushViewController("Loading");
            // Two settles let the load finish before the game view is looked up.
            Settle(2);
            View = Find<GameViewController>();
        }

        protected T ActivationView<T>() where T : ActivationView { return View.ActivationViewFactory.GetComponent<T>(); }

        /// <summary>Presses the continue button the game shows (finish casting, end the turn), as the host's click does.</summary>
        protected void PressContinue()
        {
            Program.Click("ContinueButton/Button");
            Settle(2);
        }

        /// <summary>Clicks an object as the host's click does: only a shown, interactable button can be pressed.</summary>
        protected static void Press(Component target)
        {
            Program.Click(target.gameObject);
            Settle();
        }

        /// <summary>Plays on through the views until the mage's main phase: casting phases are finished, nemesis turns run.</summary>
        protected void ToMainPhase()
        {
            // This is bounded to 100 rounds, so a stalled game fails the assert below instead of
            // hanging.
            for (int i = 0; i < 100 && !InMainPhase(); i++)
            {
                if (Game.Activations.OfType<ContinueActivation>().Any(a => a.CanBeUsedByView && a.ContinueReason == ContinueReason.FinishCasting)) PressContinue();
                else if (Game.StateController?.StateType == StateType.CloseCasting)
                {
                    // ToList copies the activations, because casting a spell changes that
                    // collection while it is walked.
                    foreach (var cast in Game.Activations.OfType<CastSpellActivation>().ToList()) Click(cast.SpellToCast);
                }
                Settle();
            }
            Assert.True(InMainPhase(), "never reached the main phase");
        }

        protected bool InMainPhase()
        {
            // The state alone is not enough: the main phase also needs at least one activation the
            // view can use.
            return Game?.StateController?.StateType == StateType.LightYourCasters && Game.Activations.Any(a => a.CanBeUsedByView);
        }

        /// <summary>Ends the mage's turn and plays on to its next main phase.</summary>
        protected void NextTurn()
        {
            PressContinue();
            Settle();
            ToMainPhase();
        }

        /// <summary>Clicks a card's view, as the player taps it.</summary>
        protected void Click(CardController card)
        {
            var view = View.FindCardView(card);
            Assert.True(view != null, "no view shows " + card);
            Press(view);
        }

        /// <summary>
        /// ToList fixes the result, so it does not shift as cards leave the hand.
        /// </summary>
        protected IEnumerable<CardController> Hand(string identifier) { return Mage.Hand.CardControllers.Where(c => c.Identifier == identifier).ToList(); }

        protected LocationController Pile(string identifier) { return Game.GetSupplyPiles().First(p => p.Identifier == identifier); }

        /// <summary>Puts the top card of a supply pile into the mage's hand (as a card effect would), then plays a Crystal so the game offers it.</summary>
        protected CardController GiveToHand(string supplyIdentifier)
        {
            var card = Pile(supplyIdentifier).TopCard;
            View.StartCoroutine(Game.DoAction(new GainCardAction(card, Mage, Mage.Hand)));
            Settle();
            // Playing a Crystal is what makes the game offer the new card to be played.
            Click(Hand("Crystal").First());
            return card;
        }

        protected void PlayAllGems()
        {
            Program.Click(View.PlayAllGemsButton.gameObject);
            Settle(2);
        }

        /// <summary>
        /// Inside GamePlayer, Assert names this private class, so only True with a message is used
        /// here. Derived tests see Xunit's Assert.
        /// </summary>
        private static class Assert
        {
            public static void True(bool condition, string message) { Xunit.Assert.True(condition, message); }
        }
    }
}
