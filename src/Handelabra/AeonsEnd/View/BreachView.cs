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
		protected override void Update()
		{
			float num = base.RectTransform.rect.width / 100f;
			if (this.BlockingHemisphere != null)
			{
				this.BlockingHemisphere.localScale = Vector3.one * 35f * num;
			}
		}

		public void ResetFocusedDisplay(bool animated)
		{
			this.UpdateOverlays(this._breach.Rotation, animated);
		}

		public void UpdateOverlays(int? rotationIndex, bool animated)
		{
			this._overlay1Tween = this.UpdateAnimation(this.OverlayImage1, this.Overlay1Speeds, this._overlay1Tween, rotationIndex);
			this._overlay2Tween = this.UpdateAnimation(this.OverlayImage2, this.Overlay2Speeds, this._overlay2Tween, rotationIndex);
			this._overlay3Tween = this.UpdateAnimation(this.OverlayImage3, this.Overlay3Speeds, this._overlay3Tween, rotationIndex);
			int num = (rotationIndex != null) ? (rotationIndex.Value + 1) : 0;
			Vector3 vector = new Vector3(0f, this.BlockingRotations[num], -90f);
			if (this._breach is VortexBreachController)
			{
				vector.x = (this._breach.HasBeenFocusedThisTurn ? this.VortexFocusRotation : 0f);
			}
			Quaternion quaternion = Quaternion.Euler(vector);
			if (this.BlockingHemisphere != null)
			{
				if (animated)
				{
					this.BlockingHemisphere.DORotateQuaternion(quaternion, GameConstants.BreachFocusDuration);
					return;
				}
				this.BlockingHemisphere.transform.rotation = quaternion;
			}
		}

		private Tween UpdateAnimation(Image image, float[] speeds, Tween tween, int? rotationIndex)
		{
			int num = (rotationIndex != null) ? (rotationIndex.Value + 1) : 0;
			float d = speeds[num] * UnityEngine.Random.Range(0.9f, 1.1f);
			if (tween != null)
			{
				tween.Kill(false);
			}
			return image.transform.DOBlendableRotateBy(new Vector3(0f, 0f, -360f), d, RotateMode.FastBeyond360).SetSpeedBased(true).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
		}

		public BreachActivation BreachActivation
		{
			get
			{
				return this._breachActivation;
			}
		}

		public override void Configure(LocationController location, Func<CardController, IEnumerable<CardController>> contextCards = null)
		{
			base.Configure(location, contextCards);
			BreachController breachController = location as BreachController;
			this._breach = breachController;
			if (this.MainImage != null && this.SupportAtlas != null)
			{
				string str = breachController.Rotation.HasValue ? "Closed" : "Open";
				string name = breachController.Identifier + "-" + str;
				this.MainImage.sprite = this.SupportAtlas.GetSprite(name);
				if (breachController.Rotation != null)
				{
					int num = 180 + breachController.Rotation.Value * 90;
					this.MainImage.transform.localRotation = Quaternion.Euler(0f, 0f, (float)num);
				}
			}
			if (this.NameLabel != null)
			{
				this.NameLabel.text = breachController.ShortTitle;
			}
			if (breachController is VortexBreachController)
			{
				this.OverlayImage1.color *= this.VortexOverlayMultiplier;
				this.OverlayImage2.color *= this.VortexOverlayMultiplier;
				this.OverlayImage3.color *= this.VortexOverlayMultiplier;
				this.HemisphereRenderer.material = this.VortexHemisphereMaterial;
			}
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

		public void OpenClicked()
		{
			BreachActivation breachActivation = this._breachActivation;
			if (breachActivation == null || !breachActivation.CanBeUsedByView)
			{
				return;
			}
			Action<bool> breachCompletionHandler = this._breachCompletionHandler;
			if (breachCompletionHandler == null)
			{
				return;
			}
			breachCompletionHandler(true);
		}

		public void FocusClicked()
		{
			BreachActivation breachActivation = this._breachActivation;
			if (breachActivation != null && breachActivation.CanBeUsedByView)
			{
				Action<bool> breachCompletionHandler = this._breachCompletionHandler;
				if (breachCompletionHandler == null)
				{
					return;
				}
				breachCompletionHandler(false);
				return;
			}
			else
			{
				SelectBreachActivation selectBreachActivation = this._selectBreachActivation;
				if (selectBreachActivation == null || !selectBreachActivation.CanBeUsedByView)
				{
					return;
				}
				Action selectBreachCompletionHandler = this._selectBreachCompletionHandler;
				if (selectBreachCompletionHandler == null)
				{
					return;
				}
				selectBreachCompletionHandler();
				return;
			}
		}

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

		public void UpdateDisplay(bool animated)
		{
			BreachController breachController = this.Location as BreachController;
			bool flag = breachController.OwnerMageController == breachController.GameController.MageController;
			bool flag2 = this._breachActivation != null && this._breachActivation.CanBeUsedByView && this._breachActivation.IsValidOpen();
			bool flag3 = this._selectBreachActivation != null && this._selectBreachActivation.CanBeUsedByView;
			bool flag4 = (this._breachActivation != null && this._breachActivation.CanBeUsedByView && this._breachActivation.IsValidFocus()) || flag3;
			if (this.OpenButton != null)
			{
				this.OpenButton.interactable = flag2;
			}
			if (this.OpenLabel != null && this.OpenGlowImage != null)
			{
				string text = null;
				if (!breachController.IsOpen && breachController.OpenCost != null && (flag || flag2) && !breachController.IsDestroyed)
				{
					int? openCost = breachController.OpenCost;
					int num = 10;
					if (openCost.GetValueOrDefault() >= num & openCost != null)
					{
						string text2 = "<sprite name=\"GainAether\"><space=-1.3em><sprite name=\"1\"><space=-0.65em><sprite name=\"{0}\"> Open";
						text = string.Format(text2, breachController.OpenCost - 10);
					}
					else
					{
						text = string.Format("<sprite name=\"GainAether\"><space=-1.1em><sprite name=\"{0}\"> Open", breachController.OpenCost);
					}
				}
				if (text != null)
				{
					this.OpenLabel.text = text;
				}
				this.OpenLabel.gameObject.SetActive(text != null);
				this.OpenButton.gameObject.SetActive(text != null);
				this.OpenGlowImage.gameObject.SetActive(text != null);
			}
			if (this.FocusButton != null)
			{
				this.FocusButton.interactable = flag4;
				if (!flag4)
				{
					this.ShowTutorialEffects(false);
				}
			}
			if (this.FocusLabel != null && this.FocusGlowImage != null)
			{
				string text3 = null;
				bool flag5 = false;
				if (this._selectBreachActivation != null && this._selectBreachActivation.CanBeUsedByView)
				{
					switch (this._selectBreachActivation.SelectBreachReason)
					{
					case SelectBreachReason.Prep:
						text3 = "Prep";
						if (this._selectBreachActivation.IsExclusive)
						{
							flag5 = true;
						}
						break;
					case SelectBreachReason.Destroy:
						text3 = "Destroy";
						flag5 = true;
						break;
					case SelectBreachReason.Focus:
						text3 = "Focus";
						flag5 = true;
						break;
					default:
						text3 = "Unknown SelectBreachReason";
						break;
					}
				}
				else if (!breachController.IsOpen && breachController.FocusCost != null && (flag || flag4) && !breachController.IsDestroyed)
				{
					text3 = string.Format("<sprite name=\"GainAether\"><space=-1.1em><sprite name=\"{0}\"> Focus", breachController.FocusCost);
				}
				if (text3 != null)
				{
					this.FocusLabel.text = text3;
				}
				this.FocusLabel.gameObject.SetActive(text3 != null);
				this.FocusButton.gameObject.SetActive(text3 != null);
				this.FocusGlowImage.gameObject.SetActive(text3 != null);
				bool show = text3 != null && flag5;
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
				if (breachController is VortexBreachController)
				{
					this.OpenClosedLabel.text = "Vortex Breach";
				}
			}
			if (this.ModifierLabel != null)
			{
				bool flag6 = false;
				if (breachController.AdjustDamage != null)
				{
					flag6 = true;
					int value = breachController.AdjustDamage.Value;
					this.ModifierLabel.text = (breachController.IsOpen ? string.Format("+{0} Damage\non Cast", value) : string.Format("Once Opened:\n+{0} Damage", value));
				}
				else if (breachController is VortexBreachController)
				{
					flag6 = true;
					this.ModifierLabel.text = "Permanent +1 Damage on Cast";
				}
				this.ModifierLabel.gameObject.SetActive(flag6);
				this.ModifierLabel.color = (breachController.IsOpen ? this.OpenTextColor : this.ClosedTextColor);
			}
		}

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

		public override bool AcceptsDroppedCardView(CardView cardView)
		{
			bool flag = base.AcceptsDroppedCardView(cardView);
			if (!flag)
			{
				PlayerCardView playerCardView = cardView as PlayerCardView;
				if (playerCardView?.PrepSpellActivation != null && playerCardView?.PrepSpellActivation.IsEnabled == true && playerCardView?.PrepSpellActivation.IsValidBreachPlacement(this.Location as BreachController) == true)
				{
					flag = true;
				}
			}
			return flag;
		}

		public override LocationView GetAlternateHighlightedLocationView(CardView cardView)
		{
			LocationView result = null;
			if (this.AcceptsDroppedCardView(cardView))
			{
				PlayerCardView playerCardView;
				if ((playerCardView = (cardView as PlayerCardView)) != null)
				{
					SpellPlayerCardController spellToPrep = playerCardView.PrepSpellActivation?.SpellToPrep;
					bool flag = ((spellToPrep != null) ? spellToPrep.NumberOfBreachesRequired : null) > 1;
					if (flag)
					{
						IEnumerable<BreachController> source = from b in this._breach.AdjacentBreaches
						orderby b.Number
						select b;
						BreachController breachController = source.FirstOrDefault(new Func<BreachController, bool>(playerCardView.PrepSpellActivation.IsValidBreachPlacement));
						if (breachController != null)
						{
							MageView componentInParent = base.GetComponentInParent<MageView>();
							if (componentInParent != null)
							{
								result = componentInParent.FindLocationView(breachController);
							}
						}
					}
				}
			}
			return result;
		}

		protected override void HandleDroppedCardView(CardView cardView)
		{
			base.HandleDroppedCardView(cardView);
			PlayerCardView playerCardView = cardView as PlayerCardView;
			if (playerCardView != null)
			{
				playerCardView.ProceedWithPrepSpell(this.Location as BreachController);
			}
		}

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

		public override CardView CreateCardView(CardController card, CardViewFactory.CardViewType viewType, Func<CardController, IEnumerable<CardController>> contextCards = null)
		{
			if (card.OwnerLocationControllers.Count<LocationController>() > 1)
			{
				LocationController locationController = card.OwnerLocationControllers.Where((LocationController l) => l != this._breach).First<LocationController>();
				Debug.Log("Card has another owner too: " + locationController.Identifier);
				viewType = CardViewFactory.CardViewType.DoublePreppedSpellCard;
			}
			return base.CreateCardView(card, viewType, contextCards);
		}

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

		public float[] Overlay1Speeds;

		public Image OverlayImage2;

		public float[] Overlay2Speeds;

		public Image OverlayImage3;

		public float[] Overlay3Speeds;

		public Transform BlockingHemisphere;

		public MeshRenderer HemisphereRenderer;

		public float[] BlockingRotations;

		public Color VortexOverlayMultiplier;

		public Material VortexHemisphereMaterial;

		public float VortexFocusRotation;

		private Tween _overlay1Tween;

		private Tween _overlay2Tween;

		private Tween _overlay3Tween;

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
