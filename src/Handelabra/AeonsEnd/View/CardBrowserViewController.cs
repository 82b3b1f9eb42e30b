/*
 * Builds a paged browser over every playable card. Start fills an ordered page list: one page of
 * basic nemesis cards, one page per playable nemesis, one per playable mage (each group sorted by
 * identifier), and a final player-card page. ShowPage looks at the page kind, hides all four
 * panels and shows the one that fits. Each page builds a fresh GameController from a new Game only
 * to read its card controllers, then sorts those cards into the panel. ChangePage and ShowSection
 * move through the list that Start filled, so they depend on Start having run.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using Handelabra.AeonsEnd.Engine.Model;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class CardBrowserViewController : ViewController
	{
		public LocationView BasicNemesisCardsView;
		public NemesisView NemesisView;
		public LocationView NemesisCardsView;
		public MageView MageView;
		public LocationView PlayerCardsView;

		private int _pageIndex;
		/// <summary>
		/// Each entry pairs a page kind (one of the constants below) with a deck identifier, which
		/// is null for the Basic and Player pages; list order is paging order.
		/// </summary>
		private List<KeyValuePair<string, string>> _pages = new List<KeyValuePair<string, string>>();
		private const string BasicPage = "Basic";
		private const string NemesisPage = "Nemesis";
		private const string MagePage = "Mage";
		private const string PlayerPage = "Player";

		private void Start()
		{
			_pages.Add(new KeyValuePair<string, string>(BasicPage, null));
			_pages.AddRange(DLCHelper.AllPlayableNemesisIdentifiers.OrderBy(s => s).Select(i => new KeyValuePair<string, string>(NemesisPage, i)));
			_pages.AddRange(DLCHelper.AllPlayableMageIdentifiers.OrderBy(s => s).Select(i => new KeyValuePair<string, string>(MagePage, i)));
			_pages.Add(new KeyValuePair<string, string>(PlayerPage, null));
			ShowPage(0);
		}

		private void Update()
		{
		}

		/// <summary>
		/// Wraps at both ends: with 5 pages, offset -1 from index 0 gives -1 and becomes 4, and
		/// offset +1 from index 4 gives 5 and becomes 0; any overshoot past the end resets to 0
		/// rather than taking a modulo.
		/// </summary>
		public void ChangePage(int offset)
		{
			int newPageIndex = _pageIndex + offset;
			if (newPageIndex < 0)
			{
				newPageIndex = _pages.Count - 1;
			}
			else if (newPageIndex >= _pages.Count)
			{
				newPageIndex = 0;
			}
			ShowPage(newPageIndex);
		}

		private void ShowPage(int index)
		{
			_pageIndex = index;
			var page = _pages[index];
			switch (page.Key)
			{
				case BasicPage:
					ShowBasicNemesisCards();
					break;
				case NemesisPage:
					ShowNemesis(page.Value);
					break;
				case MagePage:
					ShowMage(page.Value);
					break;
				case PlayerPage:
					ShowPlayerCards();
					break;
				default:
					break;
			}
		}

		private void HideAllPanels()
		{
			BasicNemesisCardsView.gameObject.SetActive(false);
			NemesisView.gameObject.SetActive(false);
			MageView.gameObject.SetActive(false);
			PlayerCardsView.gameObject.SetActive(false);
		}

		private void ShowNemesis(string identifier)
		{
			Debug.Log("ShowNemesis: " + identifier);
			HideAllPanels();
			NemesisView.gameObject.SetActive(true);
			// Only the nemesis side of this game is read; the first four mages and nine supply
			// identifiers just complete the Game arguments.
			var gameController = new GameController(new Game(identifier, Constants.AvailableMageIdentifiers.Take(4), Constants.AvailableSupplyIdentifiers.Take(9)));
			NemesisView.Configure(gameController.NemesisController);
			NavigationBar.SetTitle(gameController.NemesisController.Title);

			// Cast assumes every card in the nemesis deck is a NemesisCardController; a non-null
			// NemesisIdentifier keeps this nemesis's own cards, shown by tier and then title.
			IEnumerable<CardController> cards = gameController.NemesisController.Deck.CardControllers.Cast<NemesisCardController>().Where(c => c.NemesisIdentifier != null).OrderBy(c => c.Tier).ThenBy(c => c.Title);

			if (gameController.NemesisController.NemesisSpecificDeck != null)
			{
				// Nemesis cards in the nemesis-specific deck are added after the main deck cards,
				// sorted by title only.
				var transitionalCards = gameController.NemesisController.NemesisSpecificDeck.CardControllers.Where(c => c is NemesisCardController).OrderBy(c => c.Title);
                cards = cards.Concat(transitionalCards);

				var replacementCards = gameController.NemesisController.NemesisSpecificDeck.CardControllers.Where(c => !(c is NemesisCardController));
				if (replacementCards.Any())
				{
					// Grouping by Identifier and taking the first of each group shows one card per
					// identifier even when the deck holds copies.
					var groupedReplacementCards = replacementCards.GroupBy(c => c.Identifier).Select(c => c.First());
					cards = cards.Concat(groupedReplacementCards.OrderBy(c => c.Title));
				}
			}

			ShowCards(NemesisCardsView, cards);
		}

		private void ShowBasicNemesisCards()
		{
			HideAllPanels();
			BasicNemesisCardsView.gameObject.SetActive(true);
			NavigationBar.SetTitle("Basic Nemesis Cards");

			// The game gets every playable basic nemesis card, and a null NemesisIdentifier keeps
			// only those, dropping the first nemesis's own cards.
			var gameController = new GameController(new Game(Constants.AvailableNemesisIdentifiers.First(), Constants.AvailableMageIdentifiers.Take(4), Constants.AvailableSupplyIdentifiers.Take(9), basicNemesisCardIdentifiers: DLCHelper.AllPlayableBasicNemesisCardIdentifiers));
			IEnumerable<CardController> cards = gameController.NemesisController.Deck.CardControllers.Cast<NemesisCardController>().Where(c => c.NemesisIdentifier == null).OrderBy(c => c.Tier).ThenBy(c => c.Title);
            ShowCards(BasicNemesisCardsView, cards);
		}

		private void ShowMage(string identifier)
		{
			HideAllPanels();
			MageView.gameObject.SetActive(true);
			var mage = new GameController(new Game(GameConstants.CoreGameNemesisIdentifiers.First(), new [] { identifier }, Constants.AvailableSupplyIdentifiers.Take(9))).MageControllers.First();
			NavigationBar.SetTitle(mage.Title);
			foreach(var card in mage.Deck.CardControllers)
			{
				card.SetKnownOrdering(true);
			}
			MageView.Configure(mage);
		}

		private void ShowCards(LocationView locationView, IEnumerable<CardController> cards)
		{
			locationView.CardParent.DestroyAllChildren();
			foreach (var card in cards)
			{
				card.SetKnownOrdering(true);
				card.SetKnownExistence(true);
				// The callback ignores its argument and returns the whole sequence, a deferred
				// LINQ query that runs again each time it is enumerated.
				locationView.CreateCardView(card, locationView.CardViewType, c => cards);
			}
		}

		private void ShowPlayerCards()
		{
			HideAllPanels();
			PlayerCardsView.gameObject.SetActive(true);
			NavigationBar.SetTitle("Player Cards");

			var gameController = new GameController(new Game(GameConstants.CoreGameNemesisIdentifiers.First(), Constants.AvailableMageIdentifiers.Take(1), DLCHelper.AllPlayableSupplyIdentifiers));
			// Takes the top card of each supply pile; false sorts before true, so non-spell
			// non-relics come first, then relics, then spells, each group by cost and then title.
			var cards = gameController.GetSupplyPiles().Select(s => s.CardControllers.First() as PlayerCardController).OrderBy(c => c.IsSpell).ThenBy(c => c.IsRelic).ThenBy(c => c.Cost).ThenBy(c => c.Title);

			ShowCards(PlayerCardsView, cards);
		}

		/// <summary>
		/// Matches only the page kind, so "Nemesis" or "Mage" opens the first page of that kind; an
		/// unknown section leaves the current page unchanged.
		/// </summary>
		public void ShowSection(string section)
		{
			for (int i = 0; i < _pages.Count; i++)
			{
				var page = _pages.ElementAt(i);
				if (section == page.Key)
				{
					ShowPage(i);
					return;
				}
			}
		}
	}
}
