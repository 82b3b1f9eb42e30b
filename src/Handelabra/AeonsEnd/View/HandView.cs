/*
 * A hand location view that adds nothing to the base location view.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public class HandView : LocationView
	{
	}
}
