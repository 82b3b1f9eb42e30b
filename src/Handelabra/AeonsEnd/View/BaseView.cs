/*
 * Base UI view that adds components only when a feature first needs them: a Canvas to sort itself
 * above siblings, a GraphicRaycaster, a LayoutElement and a CanvasGroup for fading. It also
 * toggles its highlight graphics, hides chosen objects around a card flip, enables tutorial
 * effects, and each frame pulls a stray z position back to TargetZValue.
 */
using System;
using Coffee.UIExtensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public class BaseView : MonoBehaviour
	{
		/// <summary>
		/// Looks up the RectTransform on first access and caches it, so later reads skip
		/// GetComponent.
		/// </summary>
		public RectTransform RectTransform
		{
			get
			{
				if (this._rt == null)
				{
					this._rt = base.GetComponent<RectTransform>();
				}
				return this._rt;
			}
		}

		protected virtual void Update()
		{
			Vector3 anchoredPosition3D = this.RectTransform.anchoredPosition3D;
			// Any anchored z outside -300 to 300 is reset to TargetZValue: z = -450 is reset,
			// while z = 120 is left alone.
			if (anchoredPosition3D.z < -300f || anchoredPosition3D.z > 300f)
			{
				anchoredPosition3D.z = this.TargetZValue;
				this.RectTransform.anchoredPosition3D = anchoredPosition3D;
			}
		}

		/// <summary>
		/// Bringing to front reuses or adds a Canvas with overrideSorting at the given order and
		/// layer. Sending back either restores DefaultSortingOrder or destroys the Canvas and
		/// raycaster, depending on DefaultOverrideSorting.
		/// </summary>
		public void SetInFront(bool inFront, int sorting = 2, bool useGraphicRaycaster = false, string sortingLayerName = null)
		{
			if (inFront && !base.gameObject.activeSelf)
			{
				Debug.LogWarning("SetInFront(true) will not work on an inactive game object!", this);
			}
			if (inFront)
			{
				if (this.OverrideCanvas == null)
				{
					this.OverrideCanvas = base.GetComponent<Canvas>();
					if (this.OverrideCanvas == null)
					{
						this.OverrideCanvas = base.gameObject.AddComponent<Canvas>();
					}
				}
				this.OverrideCanvas.overrideSorting = true;
				this.OverrideCanvas.sortingOrder = sorting;
				this.OverrideCanvas.sortingLayerName = sortingLayerName;
				// A raycaster is added only when asked for and none is held, so repeated calls
				// don't stack components.
				if (useGraphicRaycaster && this.GraphicRaycaster == null)
				{
					this.GraphicRaycaster = base.gameObject.AddComponent<GraphicRaycaster>();
					return;
				}
			}
			else
			{
				if (this.GraphicRaycaster != null && !this.DefaultOverrideSorting)
				{
					UnityEngine.Object.Destroy(this.GraphicRaycaster);
					this.GraphicRaycaster = null;
				}
				if (this.OverrideCanvas != null)
				{
					// Views that sort on their own by default keep their Canvas and raycaster and
					// only return to their default order.
					if (this.DefaultOverrideSorting)
					{
						this.OverrideCanvas.sortingOrder = this.DefaultSortingOrder;
						return;
					}
					UnityEngine.Object.Destroy(this.OverrideCanvas);
					this.OverrideCanvas = null;
				}
			}
		}

		public void IgnoreLayout(bool ignore)
		{
			// A LayoutElement is added only to turn ignoring on; turning it off on a view that
			// never had one needs no component.
			if (ignore && this.LayoutElement == null)
			{
				this.LayoutElement = base.gameObject.AddComponent<LayoutElement>();
			}
			if (this.LayoutElement != null)
			{
				this.LayoutElement.ignoreLayout = ignore;
			}
		}

		public void Fade(float alpha, float duration)
		{
			if (this.CanvasGroup == null)
			{
				this.CanvasGroup = base.gameObject.AddComponent<CanvasGroup>();
			}
			// Any running tween on the group is killed first, so an older fade can't override the
			// new alpha.
			this.CanvasGroup.DOKill();
			// A duration of zero or less sets alpha at once instead of tweening.
			if (duration > 0f)
			{
				this.CanvasGroup.DOFade(alpha, duration);
				return;
			}
			this.CanvasGroup.alpha = alpha;
		}

		public void SetHighlighted(bool highlighted, int? index = null)
		{
			// With a null index every graphic is set; with an index only that slot is, so index 1
			// touches just HighlightGraphics[1]. Null slots are skipped.
			for (int i = 0; i < this.HighlightGraphics.Length; i++)
			{
				if (index != null && index != i)
				{
					continue;
				}
				HighlightGraphic highlightGraphic = this.HighlightGraphics[i];
				if (highlightGraphic != null)
				{
					highlightGraphic.SetHighlighted(highlighted);
				}
			}
		}

		/// <summary>
		/// Paired with AfterFlip, which sets every listed object active again.
		/// </summary>
		public void BeforeFlip()
		{
			if (this.HideBeforeFlipping != null)
			{
				foreach (GameObject gameObject in this.HideBeforeFlipping)
				{
					gameObject.SetActive(false);
				}
			}
		}

		public void AfterFlip()
		{
			if (this.HideBeforeFlipping != null)
			{
				foreach (GameObject gameObject in this.HideBeforeFlipping)
				{
					gameObject.SetActive(true);
				}
			}
		}

		public void ShowTutorialEffects(bool show)
		{
			if (this.TutorialEffects != null)
			{
				foreach (UIEffectBase uieffectBase in this.TutorialEffects)
				{
					if (uieffectBase != null)
					{
						uieffectBase.enabled = show;
					}
				}
			}
		}

		public Canvas OverrideCanvas;

		public GraphicRaycaster GraphicRaycaster;

		public CanvasGroup CanvasGroup;

		/// <summary>
		/// When true, SetInFront(false) keeps the Canvas and raycaster and only restores
		/// DefaultSortingOrder.
		/// </summary>
		public bool DefaultOverrideSorting;

		public int DefaultSortingOrder;

		public LayoutElement LayoutElement;

		public HighlightGraphic[] HighlightGraphics;

		public Image DimmerImage;

		public GameObject[] HideBeforeFlipping;

		public UIEffectBase[] TutorialEffects;

		/// <summary>
		/// Z value that Update restores. NonSerialized, so it is set at runtime and not saved with
		/// the prefab.
		/// </summary>
		[NonSerialized]
		public float TargetZValue;

		private RectTransform _rt;
	}
}
