/*
 * Base behaviour for showing an engine activation: a fading hint, a dimming panel that puts the
 * source card in front, and drag highlighting of drop locations. Subclasses override Activate,
 * Deactivate and UpdateDisplay, call back into IntendActivation when the player acts, and narrow
 * GetPossibleDropLocations or UseDimmingPanel. Activations can be set aside in
 * UnhandledActivations and replayed later through ReactivateUnhandledActivations.
 */
namespace Handelabra.AeonsEnd.View
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using DG.Tweening;
	using Engine.Controller;
	using TMPro;
	using UnityEngine;

	public class ActivationView : MonoBehaviour {

		public TextMeshProUGUI		HintLabel;
		public CanvasGroup			HintCanvasGroup;

		public DimmingPanel			DimmingPanel;

		[NonSerialized]
		public GameViewController	GameViewController;
		[NonSerialized]
		protected Dictionary<Activation, bool> UnhandledActivations = new Dictionary<Activation, bool>();


		// Called when this activation view should activate.
		public virtual void Activate( Activation activation, bool allowProceed ) {
			// Both use the activation's CanBeUsedByView, since no explicit show flag is passed.
			UpdateHint( activation );
			UpdateDimmingPanel( activation );
		}

		/// <summary>
		/// Passes false explicitly, so hint and dimming are hidden whatever CanBeUsedByView says.
		/// </summary>
		public virtual bool Deactivate(Activation activation) {
			UpdateHint( activation, false );
			UpdateDimmingPanel( activation, false );
			return true;
		}

		public virtual void UpdateDisplay(Activation activation)
		{
			UpdateHint( activation );
			UpdateDimmingPanel( activation );
		}

		protected void RecordUnhandledActivation( Activation activation, bool allowProceed )
		{
			// A duplicate record is ignored, so the first allowProceed value is kept.
			if (UnhandledActivations.ContainsKey(activation) == false)
			{
				UnhandledActivations[activation] = allowProceed;
			}
		}

		/// <summary>
		/// Returns true only if the activation had been recorded, letting callers tell whether it
		/// was pending.
		/// </summary>
		protected bool ClearUnhandledActivation( Activation activation )
		{
			bool wasUnhandled = false;
			if (UnhandledActivations.ContainsKey(activation))
			{
				UnhandledActivations.Remove( activation );
				wasUnhandled = true;
			}

			return wasUnhandled;
		}

		/// <summary>
		/// Runs Activate again with each stored flag; entries stay in the dictionary until
		/// ClearUnhandledActivation removes them.
		/// </summary>
		public void ReactivateUnhandledActivations()
		{
			foreach (KeyValuePair<Activation, bool> pair in UnhandledActivations)
			{
				Activate( pair.Key, pair.Value );
			}
		}

		/// <summary>
		/// Hands the player's choice, with optional extra info such as a target, to the view
		/// controller's intent manager.
		/// </summary>
		protected void IntendActivation( Activation activation, bool allowProceed, object info = null )
		{
			Debug.Log("IntendActivation: " + activation);
			GameViewController.IntentManager.AddIntent( activation, allowProceed, info );
		}

		// returns a sequence of locations where the activation shows that it accepts the CV via drag drop
		// If null, the activation does not respond to drag drop
		protected virtual IEnumerable<LocationController> GetPossibleDropLocations(Activation activation) { return null; }

		/// <summary>
		/// Highlights each drop location the activation offers, on or off according to whether that
		/// location accepts the dragged card; a null sequence means no highlighting at all.
		/// </summary>
		public virtual void CardBeginDrag(Activation activation, CardView cardView)
		{
			Debug.Log(string.Format ("CardBeginDrag: {0} - {1}", cardView.Card.Identifier, activation));
			EffectsHelper.PlayEffect("GrabCard");

			IEnumerable<LocationController> possible = GetPossibleDropLocations(activation);
			if (possible != null)
			{
				Debug.Log("Possible drop locations: " + possible.ToRecursiveString());

				foreach (LocationController option in possible)
				{
					LocationView locView = GameViewController.FindLocationView(option);
					if (locView != null)
					{
						locView.SetHighlighted(locView.AcceptsDroppedCardView(cardView), LocationView.CanDropHighlightIndex);
					}
				}
			}
		}

		/// <summary>
		/// Undoes CardBeginDrag by clearing the highlight on the same set of locations.
		/// </summary>
		public virtual void CardEndDrag(Activation activation, CardView cardView)
		{
			IEnumerable<LocationController> possible = GetPossibleDropLocations(activation);
			if (possible != null)
			{
				foreach (LocationController option in possible)
				{
					LocationView locView = GameViewController.FindLocationView(option);
					if (locView != null)
					{
						locView.SetHighlighted(false);
					}
				}
			}
		}

		public virtual void UpdateHint( Activation activation, bool? shouldShow = null )
		{
			// An explicit flag wins; otherwise the hint shows only while the view can use the
			// activation.
			bool show = shouldShow ?? activation.CanBeUsedByView;

			ShowHint(show);
		}

		public void ShowHint(bool show)
		{
			if (HintCanvasGroup != null)
			{
				// A hidden hint is switched on at alpha 0 so the fade starts from transparent
				// instead of jumping in at full opacity.
				if (show && HintCanvasGroup.gameObject.activeSelf == false)
				{
					HintCanvasGroup.gameObject.SetActive(true);
					HintCanvasGroup.alpha = 0;
				}

				// Stops any running fade first so a show and a hide do not tween against each
				// other; a hidden hint stays active at alpha 0.
				HintCanvasGroup.DOKill();
				HintCanvasGroup.DOFade(show ? 1 : 0, GameConstants.FadeDuration);
			}
		}

		public virtual void UpdateDimmingPanel( Activation activation, bool? shouldShow = null )
		{
			if (DimmingPanel != null)
			{
				bool show = shouldShow ?? activation.CanBeUsedByView;

				// For example, shouldShow null, CanBeUsedByView true and UseDimmingPanel false
				// gives false, so the panel is hidden.
				show = show && UseDimmingPanel(activation);

				if (show)
				{
					DimmingPanel.Show();
				}
				else
				{
					DimmingPanel.Hide();
				}

				// The source card is raised above the dimming panel while it shows and lowered
				// when it hides; this only runs when a DimmingPanel is assigned.
				CardView cardView = FindSourceCardView(activation);
				if (cardView != null)
				{
					cardView.SetInFront(show, 2);
				}
			}
		}


		/// <summary>
		/// Returns null when the activation has no source card or that card has no view.
		/// </summary>
		protected CardView FindSourceCardView( Activation activation )
		{
			CardView cardView = null;

			CardController card = activation.SourceCardController;
			if (card != null)
			{
				cardView = GameViewController.FindCardView(card);
			}

			return cardView;
		}

		// Use the dimming panel (`false` to specify that the DimmingPanel should be ignored for this activation).
		protected virtual bool UseDimmingPanel(Activation activation) { return true; }

		public virtual void ShowTutorialEffect(Activation activation, bool show)
		{

		}
	}
}
