/*
 * Declares the view for draw actions without overriding any hook of GameActionView.
 */
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class DrawCardsActionView : GameActionView
	{
	}
}
