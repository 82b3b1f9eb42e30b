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
			if (view.Location.OwnerMageController != null && (view.Location.IsDeck || view.Location.IsDiscard))
			{
				this.Grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
			}
			else
			{
				this.Grid.constraint = GridLayoutGroup.Constraint.Flexible;
			}
			string text = null;
			string text2 = null;
			string text3 = null;
			if (view.Location.NumberOfCards > 1)
			{
				switch (view.Location.LocationType)
				{
				case LocationType.Deck:
					if (view.Location.OwnerMageController != null || view.Location.OverrideShowCardsFaceUp)
					{
						text2 = "bottom card";
						text3 = "top card";
					}
					else
					{
						text = "(order not as shown)";
					}
					break;
				case LocationType.Discard:
					text2 = "top card";
					text3 = "bottom card";
					break;
				}
			}
			if (view.Location.LocationType == LocationType.Destroyed)
			{
				text = "Destroyed cards are permanently removed from the game.";
			}
			this.SubtitleLabel.gameObject.SetActive(text != null);
			if (text != null)
			{
				this.SubtitleLabel.text = text;
			}
			this.TopLeftHint.SetActive(text2 != null);
			if (text2 != null)
			{
				this.TopLeftHintLabel.text = text2;
			}
			this.BottomRightHint.SetActive(text3 != null);
			if (text3 != null)
			{
				this.BottomRightHintLabel.text = text3;
			}
			if (view.InspectorAlignment != LocationView.InspectorAnchor.Center)
			{
				Vector3[] array = new Vector3[4];
				view.RectTransform.GetWorldCorners(array);
				Vector3 worldPoint = array[1];
				Vector2 vector = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPoint);
				Vector3 worldPoint2 = array[2];
				Vector2 vector2 = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPoint2);
				Vector2 screenPoint = Vector2.zero;
				float d = 0f;
				switch (view.InspectorAlignment)
				{
				case LocationView.InspectorAnchor.Left:
					screenPoint = vector;
					d = -this.OffsetAmount;
					this.Window.pivot = new Vector2(1f, 0.5f);
					break;
				case LocationView.InspectorAnchor.Right:
					screenPoint = vector2;
					d = this.OffsetAmount;
					this.Window.pivot = new Vector2(0f, 0.5f);
					break;
				case LocationView.InspectorAnchor.Middle:
					screenPoint = Vector2.Lerp(vector, vector2, 0.5f);
					this.Window.pivot = new Vector2(0.5f, 0.5f);
					break;
				}
				Vector3 b;
				RectTransformUtility.ScreenPointToWorldPointInRectangle(this.Window, screenPoint, null, out b);
				Vector3 position = this.Window.position;
				position.x = b.x + d;
				this.Window.position = position;
			}
			else
			{
				this.Window.localPosition = Vector3.zero;
			}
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

		public void Close()
		{
			this.CardParent.DestroyAllChildren();
			base.gameObject.SetActive(false);
		}

		public RectTransform Window;

		public TextMeshProUGUI TitleLabel;

		public TextMeshProUGUI SubtitleLabel;

		public GridLayoutGroup Grid;

		public float OffsetAmount;

		public GameViewController GameViewController;

		public GameObject TopLeftHint;

		public TextMeshProUGUI TopLeftHintLabel;

		public GameObject BottomRightHint;

		public TextMeshProUGUI BottomRightHintLabel;
	}
}
