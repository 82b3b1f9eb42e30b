/*
 * Shows a pop-up copy of another location view's cards. Configure(LocationView) copies the
 * source's ordering and owner flags, chooses the grid constraint, sets the subtitle and top or
 * bottom card hints, and places the window beside the source. It then configures the base view
 * with the same location and has the activation views reactivate unhandled activations. Fronts
 * become backs when the location hides cards of unknown existence or order. Close destroys the
 * shown cards and hides the panel.
 */
using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public class LocationInspectorView : LocationView
	{
		public void Configure(LocationView view)
		{
			base.OrderAlphabetically = view.OrderAlphabetically;
			base.ReverseOrder = view.InspectorReverseOrder;
			base.ShowOwner = view.ShowOwner;
			// Owned decks and discards use a fixed row count; every other location flows flexibly.
			if (view.Location.OwnerMageController != null && (view.Location.IsDeck || view.Location.IsDiscard))
			{
				this.Grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
			}
			else
			{
				this.Grid.constraint = GridLayoutGroup.Constraint.Flexible;
			}
			string subtitleText = null;
			string topLeftHintText = null;
			string bottomRightHintText = null;
			// Hints appear only with two or more cards. An owned or face-up deck lists the bottom
			// card at top-left and the top card at bottom-right. Any other deck only notes that
			// its order is not as shown. Discards run from the top card.
			if (view.Location.NumberOfCards > 1)
			{
				switch (view.Location.LocationType)
				{
				case LocationType.Deck:
					if (view.Location.OwnerMageController != null || view.Location.OverrideShowCardsFaceUp)
					{
						topLeftHintText = "bottom card";
						bottomRightHintText = "top card";
					}
					else
					{
						subtitleText = "(order not as shown)";
					}
					break;
				case LocationType.Discard:
					topLeftHintText = "top card";
					bottomRightHintText = "bottom card";
					break;
				}
			}
			// Destroyed piles always get this subtitle, replacing any set above.
			if (view.Location.LocationType == LocationType.Destroyed)
			{
				subtitleText = "Destroyed cards are permanently removed from the game.";
			}
			this.SubtitleLabel.gameObject.SetActive(subtitleText != null);
			if (subtitleText != null)
			{
				this.SubtitleLabel.text = subtitleText;
			}
			this.TopLeftHint.SetActive(topLeftHintText != null);
			if (topLeftHintText != null)
			{
				this.TopLeftHintLabel.text = topLeftHintText;
			}
			this.BottomRightHint.SetActive(bottomRightHintText != null);
			if (bottomRightHintText != null)
			{
				this.BottomRightHintLabel.text = bottomRightHintText;
			}
			// GetWorldCorners returns bottom-left, top-left, top-right and bottom-right, so
			// indices 1 and 2 form the source's top edge. Left puts the window's right edge
			// OffsetAmount left of the top-left corner, Right puts its left edge past the
			// top-right corner, and Middle centres it on the top edge. Only x changes; the window
			// keeps its y.
			if (view.InspectorAlignment != LocationView.InspectorAnchor.Center)
			{
				Vector3[] corners = new Vector3[4];
				view.RectTransform.GetWorldCorners(corners);
				Vector2 topLeft = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[1]);
				Vector2 topRight = RectTransformUtility.WorldToScreenPoint(Camera.main, corners[2]);
				Vector2 screenPoint = Vector2.zero;
				float offset = 0f;
				switch (view.InspectorAlignment)
				{
				case LocationView.InspectorAnchor.Left:
					screenPoint = topLeft;
					offset = -this.OffsetAmount;
					this.Window.pivot = new Vector2(1f, 0.5f);
					break;
				case LocationView.InspectorAnchor.Right:
					screenPoint = topRight;
					offset = this.OffsetAmount;
					this.Window.pivot = new Vector2(0f, 0.5f);
					break;
				case LocationView.InspectorAnchor.Middle:
					screenPoint = Vector2.Lerp(topLeft, topRight, 0.5f);
					this.Window.pivot = new Vector2(0.5f, 0.5f);
					break;
				}
				Vector3 worldPoint;
				RectTransformUtility.ScreenPointToWorldPointInRectangle(this.Window, screenPoint, null, out worldPoint);
				Vector3 position = this.Window.position;
				position.x = worldPoint.x + offset;
				this.Window.position = position;
			}
			else
			{
				this.Window.localPosition = Vector3.zero;
			}
			// Runs after the window is placed; the activation views then reactivate unhandled
			// activations for the refreshed content.
			this.Configure(view.Location, null);
			foreach (ActivationView activationView in this.GameViewController.ActivationViewFactory.GetComponents<ActivationView>())
			{
				activationView.ReactivateUnhandledActivations();
			}
		}

		public override void Configure(LocationController location, Func<CardController, IEnumerable<CardController>> contextCards = null)
		{
			base.Configure(location, contextCards);
			if (this.TitleLabel != null)
			{
				this.TitleLabel.text = location.Title;
			}
		}

		/// <summary>
		/// When AllowViewingAllCards is off, a card whose existence or ordering is unknown shows
		/// its back at the same size; other view types pass through unchanged.
		/// </summary>
		protected override CardViewFactory.CardViewType GetActualCardViewType(CardController card, CardViewFactory.CardViewType viewType)
		{
			if (this.Location != null && !this.Location.AllowViewingAllCards && (!card.KnownExistence || !card.KnownOrdering))
			{
				switch (viewType)
				{
				case CardViewFactory.CardViewType.FullCardFront:
					return CardViewFactory.CardViewType.FullCardBack;
				case CardViewFactory.CardViewType.SmallCardFront:
					return CardViewFactory.CardViewType.SmallCardBack;
				}
			}
			return viewType;
		}

		/// <summary>
		/// Removes every shown card before hiding the panel.
		/// </summary>
		public void Close()
		{
			this.CardParent.DestroyAllChildren();
			base.gameObject.SetActive(false);
		}

		public RectTransform Window;

		public TextMeshProUGUI TitleLabel;

		public TextMeshProUGUI SubtitleLabel;

		public GridLayoutGroup Grid;

		/// <summary>
		/// Horizontal world-space gap between the inspected view's corner and the window under Left
		/// or Right alignment.
		/// </summary>
		public float OffsetAmount;

		public GameViewController GameViewController;

		public GameObject TopLeftHint;

		public TextMeshProUGUI TopLeftHintLabel;

		public GameObject BottomRightHint;

		public TextMeshProUGUI BottomRightHintLabel;
	}
}
