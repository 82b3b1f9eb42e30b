/*
 * Configures a fixed array of location views from the sub-locations of one area, pairing them by
 * index, and searches them for a card's view or a location's view. All the views share one context
 * function: the current top card of every non-empty sub-location. Browsing the full card panel
 * from any pile therefore steps across the top cards of all piles.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class SupplyView : MonoBehaviour
    {
        public LocationView[] LocationViews;
        public FullCardPanel FullCardPanel;

        public void Configure(LocationController area)
        {
            Func<CardController, IEnumerable<CardController>> contextCards = delegate (CardController card)
            {
                return area.SubLocationControllers.Where(c => c.TopCard != null).Select(c => c.TopCard);
            };
            
            // Iterate through all locations able to be displayed
            for (int i = 0; i < area.NumberOfSubLocations && i < LocationViews.Length; i++)
            {
                LocationController location = area.SubLocationControllers.ElementAt(i);
                LocationView view = LocationViews[i];

                // FullCardPanel must be set before Configure, because CreateCardView reads it
                // while building the card views.
                view.FullCardPanel = FullCardPanel;
                view.Configure(location, contextCards);

                view.name = location.Identifier;
            }
        }

        /// <summary>
        /// Views are searched in array order, returning the first match or null.
        /// </summary>
        public CardView FindCardView(CardController card)
        {
            foreach(LocationView view in LocationViews)
            {
                CardView cardView = view.FindCardView(card);
                if (cardView != null)
                {
                    return cardView;
                }
            }
            return null;
        }

        public LocationView FindLocationView(LocationController location)
        {
            foreach (LocationView view in LocationViews)
            {
                if (view.Location == location)
                {
                    return view;
                }
            }
            return null;
        }
    }
}
