/*
 * Partial CardView part exposing the card controller and the current destroy and discard
 * activations, and holding the activation sets the main CardView part reads for clicks and drags.
 */
using System;
using System.Collections.Generic;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using DG.Tweening;

namespace Handelabra.AeonsEnd.View
{
    public partial class CardView
    {
        #region Activations

        /// <summary>
        /// Hash sets, so adding an activation twice has no effect; the Activate and Deactivate
        /// methods fill and empty them.
        /// </summary>
        [NonSerialized]
        protected HashSet<Activation> _clickActivations = new HashSet<Activation>();
        [NonSerialized]
        protected HashSet<Activation> _dragCardActivations = new HashSet<Activation>();

        public CardController Card => _card;

        public DestroyCardActivation DestroyCardActivation => _destroyCardActivation;

        public DiscardPlayerCardActivation DiscardPlayerCardActivation => _discardPlayerCardActivation;
        #endregion
    }
}
