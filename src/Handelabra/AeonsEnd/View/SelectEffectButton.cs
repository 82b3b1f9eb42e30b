/*
 * A button that shows the text of an effect or of a while-prepped spell ability and, when clicked,
 * runs the completion handler given to Configure. On mobile, a press held at least the long-press
 * delay is treated as a tooltip gesture instead: the click is swallowed and any parent tooltip is
 * hidden.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class SelectEffectButton : BaseView, IPointerDownHandler
    {
        // references to Unity objects, well this means Unity Editor object/component references
        public TextMeshProUGUI Label;
        public Button Button;
        public ShowFullCard ShowFullCard;

        // private stuff
        [System.NonSerialized]
        private SelectEffectActivation _selectEffectActivation;

        [System.NonSerialized]
        private System.Action _selectEffectCompletionHandler;

        [System.NonSerialized]
        private WhilePreppedActivation _whilePreppedActivation;

        [System.NonSerialized]
        private System.Action _whilePreppedCompletionHandler;

        private float? _touchDownTime;

        /// <summary>
        /// Each overload sets only its own activation and handler, so a button configured both ways
        /// invokes both handlers on click.
        /// </summary>
        public void Configure(SelectEffectActivation activation, Effect effect, System.Action completionHandler)
        {
            Label.text = TextHelper.ReplaceTemplates(effect.Description);
            _selectEffectActivation = activation;
            _selectEffectCompletionHandler = completionHandler;
            SetInFront(true);
        }

        public void Configure(WhilePreppedActivation activation, System.Action completionHandler)
        {
            var effectText = activation.SpellWithEffect.ShortEffectBody.ToRecursiveString();
            // The {WhilePrepped} marker is stripped before the remaining templates are replaced.
            effectText = effectText.Replace("{WhilePrepped}", "");
            Label.text = TextHelper.ReplaceTemplates(effectText);
            _whilePreppedActivation = activation;
            _whilePreppedCompletionHandler = completionHandler;
            SetInFront(true);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("SelectEffectButton.OnPointerDown");
            // Records when the press began so Clicked can measure how long it was held.
            _touchDownTime = Time.time;
        }

        public void Clicked()
        {
            // With no recorded press the difference is null and the lifted comparison below is
            // false, so the click goes through. The time is reset so each press is measured only
            // once.
            float? timeSinceTouchDown = Time.time - _touchDownTime;
            _touchDownTime = null;
            Debug.Log("SelectEffectButton.HandleClick timeSinceTouchDown = " + timeSinceTouchDown);
            
            if (Application.isMobilePlatform && timeSinceTouchDown >= GameConstants.MobileLongPressDelay)
            {
                Debug.Log("SelectEffectButton.HandleClick canceling click from long press");
                var tooltipHelper = GetComponentInParent<TooltipHelper>();
                if (tooltipHelper != null)
                {
                    Debug.Log("SelectEffectButton.HandleClick hiding tooltip");
                    tooltipHelper.HideTooltip();
                }

                return;
            }

            _selectEffectCompletionHandler?.Invoke();
            _whilePreppedCompletionHandler?.Invoke();
        }
    }
}
