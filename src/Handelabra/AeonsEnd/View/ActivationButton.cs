/*
 * Button view that shows a templated label and, when clicked, runs the completion handler from the
 * most recent Configure call; a click before any configuration does nothing.
 */
using System;
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Handelabra.AeonsEnd.View
{
    public class ActivationButton : BaseView
    {
        public TextMeshProUGUI Label;
        public Button Button;

        [NonSerialized]
        private Activation _activation;

        [NonSerialized]
        private Action _completionHandler;

        public void Configure(Activation activation, string text, bool setInFront, Action completionHandler)
        {
            // Template placeholders in the text are replaced before display.
            Label.text = TextHelper.ReplaceTemplates(text);
            _activation = activation;
            _completionHandler = completionHandler;

            SetInFront(setInFront);
        }

        public void Clicked()
        {
            _completionHandler?.Invoke();
        }
    }
}
