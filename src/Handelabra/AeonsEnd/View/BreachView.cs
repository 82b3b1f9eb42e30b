/*
 * Drives a breach on screen. It picks the open or closed sprite and angle from the breach
 * controller, spins three overlay images and turns a blocking hemisphere by the breach's rotation.
 * It also shows Open and Focus buttons whose text and state come from activations the engine hands
 * in. Activate and Deactivate calls store an activation with a completion handler; button clicks
 * invoke that handler, and each change re-runs UpdateDisplay. Configure must run first, because it
 * sets the breach that UpdateOverlays, focus checks and adjacency lookups read. Prep-spell cards
 * can be dropped onto the breach, and cards owned by more than one location get a double-prepped
 * view.
 */
using DG.Tweening;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.Engine.Controller;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public class BreachView : LocationView
	{
		/// <summary>
		/// Keeps the hemisphere in proportion to the view each frame. The rect width is divided by
		/// 100 and multiplied by 35, so a 200-wide rect gives scale 2 and a localScale of 70 on
		/// every axis.
		/// </summary>
		protected override void Update()
		{
			float scale = base.RectTransform.rect.width / 100f;
			if (this.BlockingHemisphere != null)
			{
				this.BlockingHemisphere.localScale = Vector3.one * 35f * scale;
			}
		}

		/// <summary>
		/// Re-applies the breach's own rotation, replacing whatever rotation index was last passed
		/// to UpdateOverlays.
		/// </summary>
		public void ResetFocusedDisplay(bool animated)
		{
			this.UpdateOverlays(this._breach.Rotation, animated);
		}

		/// <summary>
		/// A null rotation index selects slot 0 of each overlay speed array and of
		/// BlockingRotations. Rotation r selects slot r + 1, so rotation 2 reads index 3, and each
		/// array needs at least r + 2 entries.
		/// </summary>
		public void UpdateOverlays(int? rotationIndex, bool animated)
		{
			this._overlay1Tween = this.UpdateAnimation(this.OverlayImage1, this.Overlay1Speeds, this._overlay1Tween, rotationIndex);
			this._overlay2Tween = this.UpdateAnimation(this.OverlayImage2, this.Overlay2Speeds, this._overlay2Tween, rotationIndex);
			this._overlay3Tween = this.UpdateAnimation(this.OverlayImage3, this.Overlay3Speeds, this._overlay3Tween, rotationIndex);
			int rotationSlot = (rotationIndex != null) ? (rotationIndex.Value + 1) : 0;
			Vector3 angles = new Vector3(0f, this.BlockingRotations[rotationSlot], -90f);
			// A vortex breach is tilted on x by VortexFocusRotation while it has been focused this
			// turn, and sits at 0 otherwise.
			if (this._breach is VortexBreachController)
			{
				angles.x = (this._breach.HasBeenFocusedThisTurn ? this.VortexFocusRotation : 0f);
			}
			Quaternion quaternion = Quaternion.Euler(angles);
			if (this.BlockingHemisphere != null)
			{
				// Animated changes tween over BreachFocusDuration and return early; otherwise the
				// rotation is set at once.
				if (animated)
				{
					this.BlockingHemisphere.DORotateQuaternion(quaternion, GameConstants.BreachFocusDuration);
					return;
				}
				this.BlockingHemisphere.transform.rotation = quaternion;
			}
		}

		/// <summary>
		/// Replaces an overlay's spin. The old tween is killed so spins never stack, then an
		/// endless, linear -360° z rotation starts. Because the tween is speed-based, the value is
		/// degrees per second, jittered by ±10% so the overlays drift apart. A slot speed of 36
		/// becomes 32.4 to 39.6, about one turn every 10 s. Incremental loops keep adding -360
		/// instead of snapping back.
		/// </summary>
		private Tween UpdateAnimation(Image image, float[] speeds, Tween tween, int? rotationIndex)
		{
			int rotationSlot = (rotationIndex != null) ? (rotationIndex.Value + 1) : 0;
			float speed = speeds[rotationSlot] * UnityEngine.Random.Range(0.9f, 1.1f);
			if (tween != null)
			{
				tween.Kill(false);
			}
			return image.transform.DOBlendableRotateBy(new Vector3(0f, 0f, -360f), speed, RotateMode.FastBeyond360).SetSpeedBased(true).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
		}

		public BreachActivation BreachActivation
		{
			get
			{
				return this._breachActivation;
			}
		}

		/// <summary>
		/// Expects a BreachController; the cast is kept in _breach for later overlay, focus and
		/// adjacency reads.
		/// </summary>
		public override void Configure(LocationController location, Func<CardController, IEnumerable<CardController>> contextCards = null)
		{
			base.Configure(location, contextCards);
			BreachController breachController = location as BreachController;
			this._breach = breachController;
			if (this.MainImage != null && this.SupportAtlas != null)
			{
				// The sprite name is the identifier plus -Closed when the breach has a rotation,
				// or -Open when it has none. A closed breach is turned 180 + 90 × rotation
				// degrees, so rotation 1 gives 270°.
				string state = breachController.Rotation.HasValue ? "Closed" : "Open";
				string name = breachController.Identifier + "-" + state;
				this.MainImage.sprite = this.SupportAtlas.GetSprite(name);
				if (breachController.Rotation != null)
				{
					int angle = 180 + breachController.Rotation.Value * 90;
					this.MainImage.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
				}
			}
			if (this.NameLabel != null)
			{
				this.NameLabel.text = breachController.ShortTitle;
			}
			// Vortex breaches tint all three overlays by the multiplier and swap the hemisphere's
			// material.
			if (breachController is VortexBreachController)
			{
				this.OverlayImage1.color *= this.VortexOverlayMultiplier;
				this.OverlayImage2.color *= this.VortexOverlayMultiplier;
				this.OverlayImage3.color *= this.VortexOverlayMultiplier;
				this.HemisphereRenderer.material = this.VortexHemisphereMaterial;
			}
			// Both refreshes run unanimated so the first state appears without tweens.
			this.UpdateDisplay(false);
			this.UpdateOverlays(breachController.Rotation, false);
		}

		public void SetGridSpacing(Vector2 spacing)
		{
			if (this.SpellGrid != null)
			{
				this.SpellGrid.spacing = spacing;
			}
		}

		/// <summary>
		/// Acts only while a breach activation is usable by the view; passing true tells the
		/// handler that the breach is being opened.
		/// </summary>
		public void OpenClicked()
		{
			if (this._breachActivation == null || !this._breachActivation.CanBeUsedByView)
			{
				return;
			}
			this._breachCompletionHandler?.Invoke(true);
		}

		/// <summary>
		/// A usable breach activation takes precedence and reports false, meaning focus. Otherwise
		/// a usable select-breach activation's handler runs with no argument.
		/// </summary>
		public void FocusClicked()
		{
			if (this._breachActivation != null && this._breachActivation.CanBeUsedByView)
			{
				this._breachCompletionHandler?.Invoke(false);
				return;
			}
			else
			{
				if (this._selectBreachActivation == null || !this._selectBreachActivation.CanBeUsedByView)
				{
					return;
				}
				this._selectBreachCompletionHandler?.Invoke();
				return;
			}
		}

		/// <summary>
		/// The held activation and handler are what make the buttons live; the display refresh then
		/// enables them.
		/// </summary>
		public void ActivateForBreach(BreachActivation activation, Action<bool> completionHandler)
		{
			this._breachActivation = activation;
			this._breachCompletionHandler = completionHandler;
			this.UpdateDisplay(false);
		}

		public void DeactivateForBreach(BreachActivation activation)
		{
			this._breachActivation = null;
			this._breachCompletionHandler = null;
			this.UpdateDisplay(false);
		}

		public void ActivateForSelectBreach(SelectBreachActivation activation, Action completionHandler)
		{
			this._selectBreachActivation = activation;
			this._selectBreachCompletionHandler = completionHandler;
			this.UpdateDisplay(false);
		}

		public void DeactivateForSelectBreach(SelectBreachActivation activation)
		{
			this._selectBreachActivation = null;
			this._selectBreachCompletionHandler = null;
			this.UpdateDisplay(false);
		}

		/// <summary>
		/// Recomputes every control from the breach state and the held activations. canFocus is
		/// also true whenever a select-breach activation is usable, so the Focus button doubles as
		/// the select button. ownerIsActive compares the breach owner with the game controller's
		/// mage controller.
		/// </summary>
		public void UpdateDisplay(bool animated)
		{
			BreachController breachController = this.Location as BreachController;
			bool ownerIsActive = breachController.OwnerMageController == breachController.GameController.MageController;
			bool canOpen = this._breachActivation != null && this._breachActivation.CanBeUsedByView && this._breachActivation.IsValidOpen();
			bool canSelect = this._selectBreachActivation != null && this._selectBreachActivation.CanBeUsedByView;
			bool canFocus = (this._breachActivation != null && this._breachActivation.CanBeUsedByView && this._breachActivation.IsValidFocus()) || canSelect;
			if (this.OpenButton != null)
			{
				this.OpenButton.interactable = canOpen;
			}
			if (this.OpenLabel != null && this.OpenGlowImage != null)
			{
				string openText = null;
				// The open cost shows only on a closed, undestroyed breach that has a cost, and
				// only when its owner is that mage or opening is possible now.
				if (!breachController.IsOpen && breachController.OpenCost != null && (ownerIsActive || canOpen) && !breachController.IsDestroyed)
				{
					// Costs of 10 and up are drawn as a "1" sprite followed by a sprite for cost
					// minus 10, with tighter spacing. For example, cost 13 shows sprites 1 and 3.
					if (breachController.OpenCost >= 10)
					{
						openText = string.Format("<sprite name=\"GainAether\"><space=-1.3em><sprite name=\"1\"><space=-0.65em><sprite name=\"{0}\"> Open", breachController.OpenCost - 10);
					}
					else
					{
						openText = string.Format("<sprite name=\"GainAether\"><space=-1.1em><sprite name=\"{0}\"> Open", breachController.OpenCost);
					}
				}
				if (openText != null)
				{
					this.OpenLabel.text = openText;
				}
				this.OpenLabel.gameObject.SetActive(openText != null);
				this.OpenButton.gameObject.SetActive(openText != null);
				this.OpenGlowImage.gameObject.SetActive(openText != null);
			}
			if (this.FocusButton != null)
			{
				this.FocusButton.interactable = canFocus;
				// Tutorial effects are switched off whenever focus is not possible.
				if (!canFocus)
				{
					this.ShowTutorialEffects(false);
				}
			}
			if (this.FocusLabel != null && this.FocusGlowImage != null)
			{
				string focusText = null;
				bool inFront = false;
				// A select-breach request replaces the cost text with its reason. Destroy and
				// Focus always bring the breach in front; Prep does so only when the activation is
				// exclusive.
				if (canSelect)
				{
					switch (this._selectBreachActivation.SelectBreachReason)
					{
					case SelectBreachReason.Prep:
						focusText = "Prep";
						if (this._selectBreachActivation.IsExclusive)
						{
							inFront = true;
						}
						break;
					case SelectBreachReason.Destroy:
						focusText = "Destroy";
						inFront = true;
						break;
					case SelectBreachReason.Focus:
						focusText = "Focus";
						inFront = true;
						break;
					default:
						focusText = "Unknown SelectBreachReason";
						break;
					}
				}
				else if (!breachController.IsOpen && breachController.FocusCost != null && (ownerIsActive || canFocus) && !breachController.IsDestroyed)
				{
					focusText = string.Format("<sprite name=\"GainAether\"><space=-1.1em><sprite name=\"{0}\"> Focus", breachController.FocusCost);
				}
				if (focusText != null)
				{
					this.FocusLabel.text = focusText;
				}
				this.FocusLabel.gameObject.SetActive(focusText != null);
				this.FocusButton.gameObject.SetActive(focusText != null);
				this.FocusGlowImage.gameObject.SetActive(focusText != null);
				// The breach is pulled in front only while a visible label carries an in-front
				// reason; otherwise SetInFront receives false.
				bool show = focusText != null && inFront;
				this.SetInFront(show, 2, true, null);
			}
			if (this.TooltipPanel != null)
			{
				this.TooltipPanel.color = (breachController.IsOpen ? this.OpenTooltipColor : this.ClosedTooltipColor);
				this.TooltipPanel.sprite = (breachController.IsOpen ? this.OpenTooltipSprite : this.ClosedTooltipSprite);
			}
			if (this.OpenClosedLabel != null)
			{
				this.OpenClosedLabel.text = (breachController.IsOpen ? "Opened Breach" : "Closed Breach");
				// Vortex breaches always read "Vortex Breach", whatever their open state.
				if (breachController is VortexBreachController)
				{
					this.OpenClosedLabel.text = "Vortex Breach";
				}
			}
			if (this.ModifierLabel != null)
			{
				bool showModifier = false;
				// A damage adjustment is shown as an active bonus when the breach is open and as a
				// once-opened bonus when closed. Vortex breaches without one show a fixed +1 line;
				// any other breach hides the label.
				if (breachController.AdjustDamage != null)
				{
					showModifier = true;
					int value = breachController.AdjustDamage.Value;
					this.ModifierLabel.text = (breachController.IsOpen ? string.Format("+{0} Damage\non Cast", value) : string.Format("Once Opened:\n+{0} Damage", value));
				}
				else if (breachController is VortexBreachController)
				{
					showModifier = true;
					this.ModifierLabel.text = "Permanent +1 Damage on Cast";
				}
				this.ModifierLabel.gameObject.SetActive(showModifier);
				this.ModifierLabel.color = (breachController.IsOpen ? this.OpenTextColor : this.ClosedTextColor);
			}
		}

		/// <summary>
		/// Both animation coroutines refresh the overlays with tweens and then the display, and
		/// yield a single frame. The rotation used is the rotation of the action's breach.
		/// </summary>
		public IEnumerator AnimateFocus(FocusBreachAction action)
		{
			BreachController focusedBreach = action.BreachBeingFocused;
			this.UpdateOverlays(focusedBreach.Rotation, true);
			this.UpdateDisplay(true);
			yield return null;
		}

		public IEnumerator AnimateOpen(OpenBreachAction action)
		{
			BreachController openedBreach = action.BreachBeingOpened;
			this.UpdateOverlays(openedBreach.Rotation, true);
			this.UpdateDisplay(true);
			yield return null;
		}

		/// <summary>
		/// Beyond the base rules, a player card is accepted when its prep-spell activation is
		/// enabled and reports this breach as a valid placement.
		/// </summary>
		public override bool AcceptsDroppedCardView(CardView cardView)
		{
			bool accepts = base.AcceptsDroppedCardView(cardView);
			if (!accepts)
			{
				PlayerCardView playerCardView = cardView as PlayerCardView;
				if (playerCardView?.PrepSpellActivation != null && playerCardView?.PrepSpellActivation.IsEnabled == true && playerCardView?.PrepSpellActivation.IsValidBreachPlacement(this.Location as BreachController) == true)
				{
					accepts = true;
				}
			}
			return accepts;
		}

		/// <summary>
		/// For a spell needing more than one breach, returns the view of the lowest-numbered
		/// adjacent breach that is also a valid placement, looked up through the parent MageView.
		/// It returns null in every other case, including when no MageView parent exists.
		/// </summary>
		public override LocationView GetAlternateHighlightedLocationView(CardView cardView)
		{
			LocationView result = null;
			if (this.AcceptsDroppedCardView(cardView))
			{
				PlayerCardView playerCardView;
				if ((playerCardView = (cardView as PlayerCardView)) != null)
				{
					SpellPlayerCardController spellToPrep = playerCardView.PrepSpellActivation?.SpellToPrep;
					if (spellToPrep?.NumberOfBreachesRequired > 1)
					{
						IEnumerable<BreachController> adjacentBreaches = from b in this._breach.AdjacentBreaches
						orderby b.Number
						select b;
						BreachController otherBreach = adjacentBreaches.FirstOrDefault(playerCardView.PrepSpellActivation.IsValidBreachPlacement);
						if (otherBreach != null)
						{
							MageView mageView = base.GetComponentInParent<MageView>();
							if (mageView != null)
							{
								result = mageView.FindLocationView(otherBreach);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// After the base handling, the prep proceeds with this breach as its target.
		/// </summary>
		protected override void HandleDroppedCardView(CardView cardView)
		{
			base.HandleDroppedCardView(cardView);
			PlayerCardView playerCardView = cardView as PlayerCardView;
			if (playerCardView != null)
			{
				playerCardView.ProceedWithPrepSpell(this.Location as BreachController);
			}
		}

		/// <summary>
		/// A card view already under a location is not moved. It is removed there, a new view of
		/// this view's CardViewType is built for the same card, and the old object is destroyed, so
		/// CreateCardView can choose the view type. A view under no location is just reparented
		/// under CardParent.
		/// </summary>
		public override void AddCardView(CardView cardView)
		{
			LocationView locationView = cardView.FindLocationView();
			if (locationView != null)
			{
				locationView.RemoveCardView(cardView);
				this.CreateCardView(cardView.Card, this.CardViewType, null);
				UnityEngine.Object.Destroy(cardView.gameObject);
				return;
			}
			cardView.transform.SetParent(this.CardParent);
		}

		/// <summary>
		/// A card with more than one owning location is forced to the DoublePreppedSpellCard view,
		/// and the first owner other than this breach is logged.
		/// </summary>
		public override CardView CreateCardView(CardController card, CardViewFactory.CardViewType viewType, Func<CardController, IEnumerable<CardController>> contextCards = null)
		{
			if (card.OwnerLocationControllers.Count<LocationController>() > 1)
			{
				LocationController otherOwner = card.OwnerLocationControllers.Where((LocationController l) => l != this._breach).First<LocationController>();
				Debug.Log("Card has another owner too: " + otherOwner.Identifier);
				viewType = CardViewFactory.CardViewType.DoublePreppedSpellCard;
			}
			return base.CreateCardView(card, viewType, contextCards);
		}

		/// <summary>
		/// Plays the destroy prefab at the game's animation speed and fades the core and overlays
		/// over its duration. The hemisphere is hidden at once, and the coroutine waits that
		/// duration before the prefab removes itself.
		/// </summary>
		public IEnumerator AnimateDestruction(DestroyBreachAction action)
		{
			this.UpdateDisplay(false);
			AnimationView anim = UnityEngine.Object.Instantiate<AnimationView>(this.DestroyBreachPrefab, base.transform);
			anim.SetSpeed(GameConstants.AnimationSpeedFactor);
			anim.gameObject.SetActive(true);
			float duration = anim.Duration;
			this.CoreImage.DOFade(0f, duration);
			this.OverlayImage1.DOFade(0f, duration);
			this.OverlayImage2.DOFade(0f, duration);
			this.OverlayImage3.DOFade(0f, duration);
			this.HemisphereRenderer.gameObject.SetActive(false);
			yield return new WaitForSeconds(duration);
			anim.DestroyAfterDelay();
			yield break;
		}

		public Image MainImage;

		public SpriteAtlas SupportAtlas;

		public TextMeshProUGUI NameLabel;

		public TextMeshProUGUI AdjustmentLabel;

		public TextMeshProUGUI[] RotationLabels;

		public Button OpenButton;

		public TextMeshProUGUI OpenLabel;

		public Image OpenGlowImage;

		public Button FocusButton;

		public TextMeshProUGUI FocusLabel;

		public Image FocusGlowImage;

		public GridLayoutGroup SpellGrid;

		public Image TooltipPanel;

		public TextMeshProUGUI OpenClosedLabel;

		public TextMeshProUGUI ModifierLabel;

		public Color OpenTooltipColor;

		public Color OpenTextColor;

		public Sprite OpenTooltipSprite;

		public Color ClosedTooltipColor;

		public Color ClosedTextColor;

		public Sprite ClosedTooltipSprite;

		public AnimationView DestroyBreachPrefab;

		public Image CoreImage;

		public Image OverlayImage1;

		/// <summary>
		/// The overlay speed arrays are indexed by rotation slot: 0 when the breach is open,
		/// rotation + 1 otherwise.
		/// </summary>
		public float[] Overlay1Speeds;

		public Image OverlayImage2;

		public float[] Overlay2Speeds;

		public Image OverlayImage3;

		public float[] Overlay3Speeds;

		public Transform BlockingHemisphere;

		public MeshRenderer HemisphereRenderer;

		/// <summary>
		/// Gives the hemisphere's y angle for each rotation slot; x comes from VortexFocusRotation
		/// on vortex breaches, and z is fixed at -90.
		/// </summary>
		public float[] BlockingRotations;

		public Color VortexOverlayMultiplier;

		public Material VortexHemisphereMaterial;

		public float VortexFocusRotation;

		/// <summary>
		/// Kept so the next UpdateOverlays can kill the running spin before starting another.
		/// </summary>
		private Tween _overlay1Tween;

		private Tween _overlay2Tween;

		private Tween _overlay3Tween;

		/// <summary>
		/// Runtime-only state, set by Configure and by the Activate and Deactivate calls.
		/// </summary>
		[NonSerialized]
		private BreachController _breach;

		[NonSerialized]
		private BreachActivation _breachActivation;

		[NonSerialized]
		private Action<bool> _breachCompletionHandler;

		[NonSerialized]
		private SelectBreachActivation _selectBreachActivation;

		[NonSerialized]
		private Action _selectBreachCompletionHandler;
	}
}
