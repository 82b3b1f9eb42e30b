/*
 * Shows one mage's board: portrait and exhausted overlay, hand, breaches, charge panel, any
 * mage-specific location, aether total and nemesis status tints. Configure builds or rebuilds
 * these child views from a MageController and registers each location view in the inherited
 * location map. Two selection modes share the select button: an Activate call stores the
 * activation and its completion handler, the click handlers invoke the handler while the
 * activation allows it, and the matching Deactivate call clears both. ToggleZoom scales the breach
 * area up or back, and the nemesis tints take their opacity from counts of cards held by this
 * mage.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;

namespace Handelabra.AeonsEnd.View
{
	public class MageView : TurnTakerView
	{
		/// <summary>
		/// Each breach view made in Configure is a copy of this prefab under BreachViewParent, and
		/// receives BreachGridSpacing and BreachCardScale before it is configured.
		/// </summary>
		public BreachView BreachViewPrefab;
		public Transform BreachViewParent;
		public Vector2 BreachGridSpacing;

		public float BreachCardScale = 1f;

		public HandView HandView;

		public ChargePanel ChargePanelPrefab;
		public Transform ChargeViewParent;
		public ChargePanel ChargePanel;

		public TextMeshProUGUI AetherLabel;

		public Button LifeButton;
		public BaseView LifeIndicator;

		public Button SelectMageButton;
		public TextMeshProUGUI SelectMageButtonLabel;

		public FullCardPanel FullCardPanel;

		public TextMeshProUGUI SubtitleLabel;

		public Image ExhaustedImage;
		public Image EffectsImage;
		public HighlightGraphic EffectsHighlightGraphic;
		public HighlightGraphic ExhaustedEffectsHighlightGraphic;

		public LocationView MageSpecificLocationView;

		public GameObject CrossoverPanel;

		/// <summary>
		/// Slot CorruptionEffectIndex holds the corruption tint and slot TaintedEffectIndex the
		/// tainted tint; if the array is shorter than the index, that tint is not updated.
		/// </summary>
		public Image[] NemesisEffectImages;

		public RectTransform ZoomPanel;
		public Image ZoomBorderImage;
		public Button ZoomButton;
		public Image ZoomButtonImage;
		public Sprite ZoomInSprite;
		public Sprite ZoomOutSprite;
		public DimmingPanel ZoomDimmingPanel;


		/// <summary>
		/// Maps each live breach to its view; cleared and refilled on every Configure that builds
		/// breaches.
		/// </summary>
		[NonSerialized]
		Dictionary<BreachController, BreachView> _breachViews = new Dictionary<BreachController, BreachView>();

		/// <summary>
		/// Selection state: the Activate methods set it, the Deactivate methods clear it, and
		/// LifeClicked and SelectMageClicked read it.
		/// </summary>
		[NonSerialized]
		SelectTargetActivation _selectTargetActivation;
		[NonSerialized]
		Action _selectTargetCompletionHandler;

		[NonSerialized]
		SelectTurnTakerActivation _selectTurnTakerActivation;
		[NonSerialized]
		Action _selectTurnTakerCompletionHandler;

		/// <summary>
		/// Both indexes are 0 but point into different places: the first is a highlight slot for
		/// SetHighlighted, the other two index NemesisEffectImages.
		/// </summary>
		public const int DamageHighlightIndex = 0;

		public const int CorruptionEffectIndex = 0;
		public const int TaintedEffectIndex = 1;

		// True if we're zoomed in on our breaches and such
		private bool _zoomed;

		/// <summary>
		/// Null when the configured controller is not a MageController.
		/// </summary>
		public MageController MageController
		{
			get { return TurnTakerController as MageController; }
		}

		public override void Configure(TurnTakerController ttc, bool hideCardLocations = false)
		{
			base.Configure(ttc, hideCardLocations);
			// The rest of Configure expects a MageController; with any other controller mage is
			// null and the dereference at the nemesis check throws.
			MageController mage = ttc as MageController;

			if (EffectsImage != null)
			{
				Sprite sprite = CustomizeHelper.GetSkinnableSprite(MainImageAtlas, ttc.Identifier, "Effects");
				if(sprite != null)
				{
					EffectsImage.sprite = sprite;
					EffectsImage.gameObject.SetActive(true);
					// Only one of the two highlight graphics is on, picked by the exhausted state.
					EffectsHighlightGraphic.enabled = !mage.IsExhausted;
					ExhaustedEffectsHighlightGraphic.enabled = mage.IsExhausted;
				}
				else
				{
					EffectsImage.sprite = null;
					EffectsImage.gameObject.SetActive(false);
				}					
			}

			// Setup ExhaustedImage here because of the usage of mage in this function
			if (ExhaustedImage != null)
			{
				Sprite sprite = MainImageAtlas.GetSprite(ttc.Identifier + "Exhausted");
				if (sprite != null)
				{
					ExhaustedImage.sprite = sprite;
					// When exhausted, the main portrait goes transparent so only the exhausted art
					// shows; AnimateExhaust ends in the same state.
					if (mage.IsExhausted)
					{
                        MainImage.color = UnityEngine.Color.clear;
						ExhaustedImage.gameObject.SetActive(true);
					}
					else
					{
						MainImage.color = UnityEngine.Color.white;
						ExhaustedImage.gameObject.SetActive(false);
					}
				}
				else
				{
					ExhaustedImage.sprite = null;
					ExhaustedImage.gameObject.SetActive(false);
				}

			}


			// Show the appropriate status overlays
			if (mage.GameController.NemesisController is CrookedMaskNemesisController)
			{
				UpdateCorruptionEffect(false);
			}
			else if (mage.GameController.NemesisController is BlightLordNemesisController)
			{
				UpdateTaintedEffect(false);
			}

			if (SubtitleLabel != null)
			{
				SubtitleLabel.text = mage.Subtitle;
			}

			// Setup the hand location
			if (this.HandView != null)
			{
				if (!hideCardLocations)
				{
					HandView.FullCardPanel = this.FullCardPanel;
					this.HandView.Configure(mage.Hand);
					_locationViews[mage.Hand] = HandView;
				}
				else
				{
					this.HandView.gameObject.SetActive(false);
				}
			}

			// Setup the breach locations
			if (BreachViewParent != null && BreachViewPrefab != null)
			{
				// Clean out any old breach panels first
				_breachViews.Clear();
				// Also removes any placeholder objects from an earlier Configure, so calling
				// Configure again does not stack breach views.
				this.BreachViewParent.DestroyAllChildren();
				// Ignores its card argument and returns the cards of every controller in
				// BreachControllers, so each breach view gets the same combined card set across
				// all of this mage's breaches.
				Func<CardController, IEnumerable<CardController>> pseudoLocationMembers = (card => mage.BreachControllers.SelectMany(b => b.CardControllers));

				// Create the new ones
				foreach (BreachController breach in mage.OrderedBreachControllers)
				{
					if (breach != null && !breach.IsDestroyed)
					{
						BreachView view = Instantiate(this.BreachViewPrefab, this.BreachViewParent);
						view.CardScale = BreachCardScale;
						view.FullCardPanel = this.FullCardPanel;
						view.Configure(breach, pseudoLocationMembers);
						view.name = breach.Identifier;

						// Adjust the grid pattern
						view.SetGridSpacing(this.BreachGridSpacing);

						_breachViews[breach] = view;
						_locationViews[breach] = view;
					}
					else
					{
						// A destroyed or missing breach still gets an empty child, so child order
						// under the parent stays in step with OrderedBreachControllers.
						new GameObject("Dummy Breach", typeof(RectTransform)).transform.SetParent(this.BreachViewParent);
					}
				}
			}

			// Setup the charge panel
			if(ChargeViewParent != null && ChargePanelPrefab != null && ChargePanel == null)
            {
				// Create one
				ChargePanel = Instantiate(ChargePanelPrefab, ChargeViewParent);

				// Ensure it fills the parent
				ChargePanel.RectTransform.anchorMin = Vector3.zero;
				// Zero anchors-to-offset gaps stretch the panel across the whole parent rect.
				ChargePanel.RectTransform.anchorMax = Vector3.one;
				ChargePanel.RectTransform.offsetMax = Vector3.zero;
				ChargePanel.RectTransform.offsetMin = Vector3.zero;
			}

			// Configure charge panel
			if(ChargePanel != null)
            {
				ChargePanel.Configure(mage);
            }

			// Setup the mage-specific location
			if (MageSpecificLocationView != null)
			{
				// The view stays hidden for mages with no specific location.
				MageSpecificLocationView.gameObject.SetActive(mage.MageSpecificLocation != null);

				if (mage.MageSpecificLocation != null)
				{
					MageSpecificLocationView.Configure(mage.MageSpecificLocation);
					// Falls back to the deck's inspector panel only if the location view has none
					// of its own.
					if (MageSpecificLocationView.InspectorPanel == null && this.DeckView != null)
					{
						MageSpecificLocationView.InspectorPanel = this.DeckView.InspectorPanel;
					}
					_locationViews[mage.MageSpecificLocation] = MageSpecificLocationView;
				}
			}

			UpdateAether();

			if (hideCardLocations && HideBeforeFlipping != null)
			{
				// With card locations hidden, any object with a LocationView component is dropped
				// from HideBeforeFlipping, so the inherited flip handling no longer touches those
				// panels.
				HideBeforeFlipping = HideBeforeFlipping.Where(o => o.GetComponent<LocationView>() == null).ToArray();
			}

			// Put any additional rules text into the flavor/rules text box
			if (StoryLabel != null && mage.AdditionalRulesBody?.Any() == true)
			{
				// Rule blocks are joined by a blank line, templates are filled in, and the result
				// is wrapped at 125% size in italics and placed ahead of the existing story text.
				string additionalRulesBlock = mage.AdditionalRulesBody.ToRecursiveString(System.Environment.NewLine + System.Environment.NewLine);
                additionalRulesBlock = TextHelper.ReplaceTemplates(additionalRulesBlock, null, false, true);
				additionalRulesBlock = "<size=125%><i>" + additionalRulesBlock + "</i></size>";
				StoryLabel.text = additionalRulesBlock + System.Environment.NewLine + System.Environment.NewLine + StoryLabel.text;
			}


			// Setup the crossover panel
			if(this.CrossoverPanel != null)
			{
				// Shown only for the controller identified as "Xae", and only while card locations
				// are visible.
				this.CrossoverPanel.SetActive(!hideCardLocations && ttc.Identifier == "Xae");
			}
		}

		public void UpdateAether()
		{
			if (AetherLabel != null)
			{
				// The unrestricted amount always appears, even at 0; each restricted pool is
				// appended only when positive. Example: unrestricted 2, gem-only 1 and no spell or
				// vortex aether gives "2 [aether icon] 1 [gem aether icon]".
				string text = string.Format("{0}<space=.1em><sprite name=\"GainAether\">", MageController.AetherUnrestricted);
				if (MageController.AetherForGems > 0)
				{
					text += string.Format("<space=.1em>{0}<space=.1em><sprite name=\"GainAetherGem\">", MageController.AetherForGems);
				}
				if (MageController.AetherForSpells > 0)
				{
					text += string.Format("<space=.1em>{0}<space=.1em><sprite name=\"GainAetherSpell\">", MageController.AetherForSpells);
				}
				if (MageController.AetherForVortex > 0)
				{
					text += string.Format("<space=.1em>{0}<space=.1em><sprite name=\"GainAetherVortex\">", MageController.AetherForVortex);
				}

				AetherLabel.text = text;
			}
		}

		public void ActivateForSelectTarget(SelectTargetActivation activation, Action completionHandler)
		{
			_selectTargetActivation = activation;
			_selectTargetCompletionHandler = completionHandler;

			LifeButton.interactable = activation.CanBeUsedByView;
			LifeIndicator.SetInFront(true, 2);
			SetHighlighted(activation.CanBeUsedByView, DamageHighlightIndex);
			SelectMageButton.gameObject.SetActive(true);
			if (MageController.IsExhausted)
			{
				// For an exhausted mage the label shows Gravehold with double the amount:
				// DamageAmount 3 reads "Gravehold suffers 6 damage".
				SelectMageButtonLabel.text = string.Format("Gravehold suffers {0} damage", activation.DamageAmount * 2);
			}
			else
			{
				SelectMageButtonLabel.text = string.Format("{0} suffers {1} damage", TurnTakerController.Title, activation.DamageAmount);
			}
		}

		public void DeactivateForSelectTarget(SelectTargetActivation activation)
		{
			_selectTargetActivation = null;
			_selectTargetCompletionHandler = null;

			LifeButton.interactable = false;
			LifeIndicator.SetInFront(false, 2);
			SetHighlighted(false, DamageHighlightIndex);
			SelectMageButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// A target selection fires whenever it is usable, while a turn-taker selection fires from
		/// the life button only when its reason is Life; if both are active and usable, both
		/// handlers run.
		/// </summary>
		public void LifeClicked()
		{
			if (_selectTargetActivation?.CanBeUsedByView == true)
			{
				_selectTargetCompletionHandler?.Invoke();
			}
			if (_selectTurnTakerActivation?.CanBeUsedByView == true && _selectTurnTakerActivation.SelectTurnTakerReason == SelectTurnTakerReason.Life)
			{
				_selectTurnTakerCompletionHandler?.Invoke();
			}
		}

		public void ActivateForSelectTurnTaker(SelectTurnTakerActivation activation, Action completionHandler)
		{
			_selectTurnTakerActivation = activation;
			_selectTurnTakerCompletionHandler = completionHandler;
			SelectMageButton.gameObject.SetActive(true);
			var reason = activation.SelectTurnTakerReason;
			string action;
			switch (reason)
			{
				case SelectTurnTakerReason.Discard:
					action = "discards";
					break;
				case SelectTurnTakerReason.DestroyCards:
					action = "destroys cards";
					break;
				case SelectTurnTakerReason.Draw:
					action = "draws";
					break;
				case SelectTurnTakerReason.GainTainted:
					action = "gains a Tainted Jade";
					break;
				case SelectTurnTakerReason.GainCharges:
					string charge = "a charge";
					// Amount is compared as a nullable value here, so a null Amount fails the > 1
					// test and the label keeps "a charge".
					if(activation.Amount > 1)
                    {
						charge = $"{activation.Amount} charges";
                    }
					action = $"gains {charge}";
					break;
				case SelectTurnTakerReason.Life:
					action = "gains life";
					// Only the Life reason makes the life button usable;
					// DeactivateForSelectTurnTaker undoes this for the same reason.
					LifeButton.interactable = activation.CanBeUsedByView;
					LifeIndicator.SetInFront(true, 2);
					break;
				case SelectTurnTakerReason.RemoveCharges:
					string loseCharge = "a charge";
					if (activation.Amount > 1)
					{
						loseCharge = $"{activation.Amount} charges";
					}
					action = $"loses {loseCharge}";
					break;
				case SelectTurnTakerReason.MostBreaches:
					action = "has the most opened breaches";
					break;
				case SelectTurnTakerReason.TakeCrookedMaskNemesisDamage:
					// This phrasing applies only when the nemesis identifier matches; otherwise it
					// takes the same warning path as an unknown reason.
					if(activation.GameController.NemesisController.Identifier == "CrookedMask")
                    {
						Debug.Log("Activation amount: " + activation.Amount);
						string corruption = "a corruption";
						if (activation.Amount > 1)
						{
							corruption = $"{activation.Amount} corruptions";
						}
						action = $"gains {corruption}";
					}
					else
                    {
						action = "does something";
						Debug.LogWarning("Unhandled SelectTurnTakerReason: " + activation.SelectTurnTakerReason);
						// Debug.Break pauses the editor in play mode so the unknown reason can be
						// seen; the label still falls back to "does something".
						Debug.Break();
					}
					break;
				case SelectTurnTakerReason.DealDamage:
					string damageAmountText = "damage";
					// With a null Amount the label reads "suffers damage" with no number.
					if(activation.Amount != null)
                    {
						damageAmountText = $"{activation.Amount} damage";
					}
					action = $"suffers {damageAmountText}";
					break;
				case SelectTurnTakerReason.Tempo:
					action = "takes a turn";
					break;
				default:
					action = "does something";
					Debug.LogWarning("Unhandled SelectTurnTakerReason: " + activation.SelectTurnTakerReason);
					Debug.Break();
					break;
			}
			// The label is the mage title followed by the action, for example a title then "gains
			// 3 charges" when Amount is 3.
			SelectMageButtonLabel.text = TurnTakerController.Title + " " + action;
		}

		public void DeactivateForSelectTurnTaker(SelectTurnTakerActivation activation)
		{
			_selectTurnTakerActivation = null;
			_selectTurnTakerCompletionHandler = null;
			SelectMageButton.gameObject.SetActive(false);

			if (activation.SelectTurnTakerReason == SelectTurnTakerReason.Life)
			{
				LifeButton.interactable = false;
				LifeIndicator.SetInFront(false, 2, false);
			}
		}

		/// <summary>
		/// Here the turn-taker selection is checked first and has no reason filter, unlike
		/// LifeClicked.
		/// </summary>
		public void SelectMageClicked()
		{
			if (_selectTurnTakerActivation?.CanBeUsedByView == true)
			{
				_selectTurnTakerCompletionHandler?.Invoke();
			}
			if (_selectTargetActivation?.CanBeUsedByView == true)
			{
				_selectTargetCompletionHandler?.Invoke();
			}
		}

		/// <summary>
		/// Each call flips between normal and zoomed (scale 2, moved to z -60, raised in front) and
		/// back.
		/// </summary>
		public void ToggleZoom()
		{
			_zoomed = !_zoomed;

			float duration = .3f;
			SetInFront(_zoomed, 5);
			ZoomBorderImage.gameObject.SetActive(_zoomed);

			Vector3 pos = RectTransform.anchoredPosition3D;
			pos.z = _zoomed ? -60 : 0;
			RectTransform.anchoredPosition3D = pos;

			ZoomButtonImage.sprite = _zoomed ? ZoomOutSprite : ZoomInSprite;
			// The button stays disabled until the scale tween ends, so a second click cannot start
			// a tween that overlaps the one running.
			ZoomButton.interactable = false;

			float newScale = _zoomed ? 2 : 1;
			ZoomPanel.DOScale(newScale, duration).OnComplete(() => ZoomButton.interactable = true);

			TooltipHelper[] tips = GetComponentsInChildren<TooltipHelper>(true);
			foreach (var tip in tips)
			{
				// Tooltips get the inverse scale so they keep their on-screen size: at zoom 2
				// their local scale becomes 0.5.
				tip.Tooltip.transform.localScale = Vector3.one / newScale;
			}

			CardViewTooltip[] views = GetComponentsInChildren<CardViewTooltip>(true);
			foreach (var view in views)
			{
				view.ScaleFactor = 1 / newScale;
			}

			// Raise the sorting order on any player cards to be above the zoom panel
			PlayerCardView[] cardViews = BreachViewParent.GetComponentsInChildren<PlayerCardView>();
			foreach (var card in cardViews)
			{
				// Sorting order 5 puts breach cards above the zoom panel while zoomed; 1 restores
				// it.
				card.OverrideCanvas.sortingOrder = _zoomed ? 5 : 1;
			}

            // Old listeners are cleared first so the dimming panel never holds more than one
            // toggle callback; clicking it while zoomed calls ToggleZoom again to zoom out.
            ZoomDimmingPanel.HideButton.onClick.RemoveAllListeners();
            if (_zoomed)
			{
				ZoomDimmingPanel.Show(true, true);
                ZoomDimmingPanel.HideButton.onClick.AddListener(() => ToggleZoom());
            }
			else
			{
				ZoomDimmingPanel.Hide(true);
			}
		}

		/// <summary>
		/// Coroutine that fades the exhausted art in from transparent while the effects art and
		/// life label fade out, then clears the main portrait once the overlay is fully white. It
		/// ends at once if there is no exhausted image.
		/// </summary>
		public IEnumerator AnimateExhaust()
		{
			if(ExhaustedImage != null)
            {
                ExhaustedImage.gameObject.SetActive(true);
                ExhaustedImage.color = UnityEngine.Color.clear;

                float duration = GameConstants.FadeDuration;
                if (EffectsImage != null)
                {
                    EffectsImage.DOFade(0, duration);
                    EffectsHighlightGraphic.enabled = false;
                    ExhaustedEffectsHighlightGraphic.enabled = true;
                }
                LifeLabel.DOFade(0, duration);
                yield return ExhaustedImage.DOColor(UnityEngine.Color.white, duration).WaitForCompletion();
                MainImage.color = UnityEngine.Color.clear;
            }
		}

		public void UpdateCorruptionEffect(bool animated)
		{
			// Opacity is 0.15 per corruption card this mage owns: 3 such cards give alpha 0.45,
			// and none gives 0.
			float percent = MageController.GameController.FindCardControllers(c => (c is NemesisCardController nc && nc.IsCorruption) && c.OwnerLocationController?.OwnerMageController == MageController).Count() * .15f;
			UpdateNemesisEffect(CorruptionEffectIndex, percent, animated);
		}

		public void UpdateTaintedEffect(bool animated)
		{
			// Same rule for cards with identifier "TaintedJade": 2 of them give alpha 0.3.
			float percent = MageController.GameController.FindCardControllers(c => c.Identifier == "TaintedJade" && c.OwnerLocationController?.OwnerMageController == MageController).Count() * .15f;
			UpdateNemesisEffect(TaintedEffectIndex, percent, animated);
		}

		private void UpdateNemesisEffect(int index, float percent, bool animated)
		{
			if (NemesisEffectImages != null && NemesisEffectImages.Length > index)
			{
				Image effectImage = NemesisEffectImages[index];
				UnityEngine.Color colour = effectImage.color;
				colour.a = percent;

				// The animated path activates the image and tweens its colour, so it stays active
				// even when fading to 0; the direct path hides it when the opacity is 0.
				if(animated)
                {
					effectImage.gameObject.SetActive(true);
					effectImage.DOColor(colour, GameConstants.NemesisEffectChangeDuration);
				}
				else
                {
					effectImage.color = colour;
					effectImage.gameObject.SetActive(percent > 0);
				}
			}
		}

		/// <summary>
		/// Opens a fixed web page through Unity's Application.OpenURL; it changes no game state.
		/// </summary>
		public void CrossoverLearnMoreClicked()
		{
			Application.OpenURL("http://crossover.example");
		}
	}
}
