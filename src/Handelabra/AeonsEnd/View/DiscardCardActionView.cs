/*
 * Declares the view for discard actions without overriding any hook of GameActionView.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
	public class DiscardCardActionView : GameActionView
	{
	}
}
