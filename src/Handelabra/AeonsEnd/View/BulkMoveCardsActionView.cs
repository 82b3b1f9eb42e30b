using System;
using System.Collections;
using Handelabra.AeonsEnd.Engine.Controller;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
	/// <summary>
	/// Animates a bulk move after it has happened. The animation depends on the (from, to) location
	/// pair, and the first matching branch wins, so any source moving to a discard only reaches the
	/// last branch if no earlier pair matches.
	/// </summary>
	public class BulkMoveCardsActionView : GameActionView
	{
		public TurnTrackerView TurnTrackerView;
		public RevealAreaView RevealAreaView;
		
		public override bool ImplementsDidPerformAction
		{
			get
			{
				return true;
			}
		}

		public override IEnumerator DidPerformAction(GameAction action)
		{
			BulkMoveCardsAction bulkMoveCards = action as BulkMoveCardsAction;
			LocationController toLoc = bulkMoveCards.ToLocationController;
			LocationController fromLoc = bulkMoveCards.FromLocationController;

			Debug.Log(string.Format("BulkMoveCardsActionView: {0} from {1} to {2}, source={3}", bulkMoveCards.CardsBeingMoved.Select(c => c.Identifier).ToRecursiveString(),
																					   			 fromLoc,
																					   			 toLoc,
																					   			 bulkMoveCards.SourceController));																					

			// If either location is missing, nothing is animated and Debug.Break pauses the
			// editor.
			if (toLoc != null && fromLoc != null)
			{
				LocationView toView = GameViewController.FindLocationView(toLoc);
				LocationView fromView = GameViewController.FindLocationView(fromLoc);
				
				// Each leg of the discard-to-deck animation uses half of this. For example, 1
				// second gives 0.5 s into the deck and 0.5 s back out.
				var moveSeconds = GameConstants.CardMoveDuration;

				if (fromLoc.IsDeck && toLoc.IsHand)
				{
					// Play the draw card animation one by one
					foreach (CardController card in bulkMoveCards.CardsBeingMoved)
					{
						// Plays DrawCard animation which is normally played in GameConductor when a card is drawn,
						// but is skipped for timing purposes during some effects.
						EffectsHelper.PlayEffect("DrawCard", true);
						// Each draw waits for the previous card to land, so N cards take N full
						// moves.
						yield return StartCoroutine(AnimateMovingCardToGrid(card, fromView, toView));
					}
				}
				else if (fromLoc.IsDiscard && toLoc.IsDeck)
				{
					// A deck with no owner is animated by the turn tracker instead of a location
					// view.
					if (toLoc.OwnerTurnTakerController == null)
					{
						// The destination deck doesn't have an owner
						yield return StartCoroutine(TurnTrackerView.AnimateBulkMoveCardsAction(bulkMoveCards));
					}
					else if (toView.ShowAllCards)
					{
						// Create views for cards going into the deck
						List<CardView> views = new List<CardView>();
						foreach (CardController card in bulkMoveCards.CardsBeingMoved)
						{
							CardView view = fromView.CreateCardView(card, CardViewFactory.CardViewType.SmallCardFront);
							views.Add(view);
						}

						// Wait at least one frame to let card positions refresh
						yield return new WaitForEndOfFrame();

						// Move the cards into the deck spot one after the other, rotating over a full revolution
						Vector3 deckPosition = Vector3.Lerp(fromView.CardParent.position, toView.CardParent.position, 0.5f);
						// No tween here is awaited, so every card starts moving in the same frame.
						foreach (CardView view in views)
						{
							// Remove the card from the bulk of moved cards
							fromView.AdjustCardCount(-1);
							
							// Ensure the card stays in front and has no rotation
							view.IgnoreLayout(true);
							view.SetInFront(true);

							// Start to move and spin the card into the deck
							view.transform.DOMove(deckPosition, moveSeconds / 2).SetEase(Ease.InCubic);
							// Fast rotation takes the shortest path, so the card turns edge-on at
							// -90 degrees rather than spinning fully.
							view.transform.DORotate(new Vector3(0, -90, 0), moveSeconds / 2, RotateMode.Fast).SetEase(Ease.InCubic);

							// Also prepare the card view to shrink from full card view size to deck size
							view.transform.DOScale(toView.CardScale, moveSeconds / 2);
						}

						// Wait until the cards are at the deck and in view
						yield return new WaitForSeconds(moveSeconds / 2);

						// Create views for cards after they're just kinda chillin in the deck for a second
						List<CardView> newViews = new List<CardView>();

						// The cards need to fly back in the opposite order, so their next card takes over right after it was moved
						views.Reverse();

						// Move the cards back into their new location, rotating over a full revolution
						foreach (CardView oldView in views)
						{
							// Create the new view and keep track of it
							CardView newView = toView.CreateCardView(oldView.Card, toView.CardViewType);
							// Kept so layout, front order and the card count can be restored once
							// the cards land.
							newViews.Add(newView);

							// Ensure the card stays in front and rotated to face the player
							newView.IgnoreLayout(true);
							newView.SetInFront(true);
							// The new view starts edge-on at +90 degrees, where the old one
							// stopped at -90. The swap happens while the card is invisible, and it
							// then turns to face the player.
							newView.transform.localRotation = Quaternion.Euler(0, 90, 0);
							// Starting where the old view stopped keeps the swap from showing as a
							// jump.
							newView.transform.position = oldView.transform.position;

							// Destroy the old card as soon as the new card is starting to move
							UnityEngine.Object.Destroy(oldView.gameObject);

							// Start to move and spin the card into the deck
							newView.transform.DOMove(toView.CardParent.position, moveSeconds / 2).SetEase(Ease.OutCubic);
							newView.transform.DORotate(Vector3.zero, moveSeconds / 2, RotateMode.Fast).SetEase(Ease.OutCubic);
						}
						
						// Wait until the cards are at the deck and in view
						yield return new WaitForSeconds(moveSeconds / 2);
						
						// Ensure cards are back in their original move state
						foreach (CardView view in newViews)
						{
							// Hand the cards back to the deck's layout only after both halves have
							// finished.
							view.IgnoreLayout(false);
							view.SetInFront(false);
							
							// Add to the displayed card count since we removed them immediately when we were destroying the cards earlier
							toView.AdjustCardCount(1);
						}
					}
					else if (toView.ShowTopCard)
					{
						// No animation here. Both counts change in one step and only the first
						// moved card gets a view, so an empty move makes First() throw.
						fromView.AdjustCardCount(-bulkMoveCards.CardsBeingMoved.Count());
						toView.AdjustCardCount(bulkMoveCards.CardsBeingMoved.Count());
						toView.CreateCardView(bulkMoveCards.CardsBeingMoved.First(), toView.CardViewType);
					}
				}
				else if (fromLoc.IsDeck && toLoc.IsRevealArea)
				{
					// Reveal area view objects are disabled by default
					toView.gameObject.SetActive(true);
					
					foreach (CardController card in bulkMoveCards.CardsBeingMoved)
					{
						yield return StartCoroutine(AnimateMovingCardToGrid(card, fromView, toView));
					}
				}
				else if (fromLoc.IsRevealArea && toLoc.IsDeck)
				{
					// Putting back card(s) from the reveal area into the deck
					foreach (CardController card in bulkMoveCards.CardsBeingMoved)
					{
						yield return StartCoroutine(AnimateMovingCardToDeck(card, fromLoc, toLoc, fromView, toView));
					}
				}
				else if (fromLoc.IsSupplyPile && toLoc.IsDeck)
				{
					foreach (CardController card in bulkMoveCards.CardsBeingMoved)
					{
						yield return StartCoroutine(AnimateMovingCardToDeck(card, fromLoc, toLoc, fromView, toView));
					}
				}
				else if (toLoc.IsDiscard)
				{
					// afterLast is true only on the final card. Count() and ElementAt re-enumerate
					// CardsBeingMoved on each pass.
					for (int i = 0; i < bulkMoveCards.CardsBeingMoved.Count(); i++)
					{
						bool afterLast = i == bulkMoveCards.CardsBeingMoved.Count() - 1;

						CardController card = bulkMoveCards.CardsBeingMoved.ElementAt(i);

						yield return StartCoroutine(AnimateMovingCardToDiscard(card, fromLoc, toLoc, fromView, toView, afterLast));
					}
				}
				else
				{
					// An unlisted from/to pair is logged and pauses the editor instead of
					// animating.
					Debug.LogWarning("Unhandled BulkMoveCardsAction: " + bulkMoveCards);
					Debug.Break();
				}
			}
			else
			{
				Debug.LogWarning("From location or to location is null!");
				Debug.Break();
			}
		}
	}
}
