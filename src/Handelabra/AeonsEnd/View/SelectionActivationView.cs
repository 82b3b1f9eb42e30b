/*
 * Base for activation views that choose a controller of type T, adding an optional skip button.
 */
using Handelabra.AeonsEnd.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public abstract class SelectionActivationView<T> : ActivationView where T : BaseController
	{
		public override void Activate(Activation activation, bool allowProceed)
		{
			base.Activate(activation, allowProceed);
			if (this.SkipButton != null)
			{
				// The skip button is shown only for optional activations. Clicking it gives
				// default(T), which is null for these controller types, as the chosen info.
				this.SkipButton.gameObject.SetActive(activation.IsOptional);
				if (activation.IsOptional)
				{
					this.SkipButton.onClick.AddListener(delegate()
					{
						Debug.Log("Skipped");
						(activation as SelectionActivation<T>).GiveInfo(default(T));
					});
				}
			}
		}

		public override bool Deactivate(Activation activation)
		{
			bool result = base.Deactivate(activation);
			if (this.SkipButton != null)
			{
				// Clearing every listener here stops the next Activate from adding a second skip
				// handler.
				this.SkipButton.onClick.RemoveAllListeners();
				this.SkipButton.gameObject.SetActive(false);
			}
			return result;
		}

		public Button SkipButton;
	}
}
