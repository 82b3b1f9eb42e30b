/*
 * Lets the player pick cosmetic items (card sleeves, backgrounds, per-deck skins) and saves each
 * pick in PlayerPrefsX. A CustomizePanel fills a ToggleGroup with CustomizeItemViews: first a null
 * entry for the default look, then one per identifier. The saved string decides which toggle
 * starts on. Turning a toggle on calls back into the panel, which writes the key, or deletes it
 * for the default, logs the pick and refreshes the preview view. CustomizeViewController
 * configures the fixed panels, adds one skin panel per deck that has usable skins, and remembers
 * which tab was shown last.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
	public class CustomizeItemView : MonoBehaviour
	{
		public Toggle Toggle;
		public Image Image;
		public SpriteAtlas SpriteAtlas;
		public string Item { get; private set; }

		private System.Action<string> _callback;

		public void Configure(string item, string spritePrefix, string defaultSpriteName, System.Action<string> toggleCallback = null)
		{
			Item = item;
			_callback = toggleCallback;

			// A null item is the default entry and uses defaultSpriteName; otherwise prefix "abc-"
			// and item "def" give sprite "abc-def".
			string itemSpriteName = defaultSpriteName;
			if (item != null)
			{
				itemSpriteName = spritePrefix + item;
			}

			Image.sprite = SpriteAtlas.GetSprite(itemSpriteName);
		}

		/// <summary>
		/// Acts only when the toggle turns on, so within a ToggleGroup a switch reports just the
		/// newly chosen item.
		/// </summary>
		public void Toggled()
		{
			if (Toggle.isOn)
			{
				_callback.Invoke(Item);
			}
		}
	}

	public class CustomizePanel : MonoBehaviour
	{
		public CustomizeItemView ItemPrefab;
		public CustomizeItemView SelectedItemView;
		public ToggleGroup ToggleGroup;
		public RectTransform ItemParent;
		public string SpritePrefix;
		public string DefaultItemSpriteName;
		public string PlayerPrefKey;

		public void Configure(IEnumerable<string> items)
		{
			// The null entry comes first and stands for the default, the value meant when no key
			// is stored.
			AddItem(null);
			foreach (var item in items)
			{
				AddItem(item);
			}
		}

		private void AddItem(string item)
		{
			var itemView = Instantiate(ItemPrefab, ItemParent);
			itemView.Configure(item, SpritePrefix, DefaultItemSpriteName, ItemSelected);
			if (itemView.Toggle != null)
			{
				itemView.Toggle.group = ToggleGroup;
				string selectedItem = null;
				if (PlayerPrefsX.HasKey(PlayerPrefKey))
				{
					selectedItem = PlayerPrefsX.GetString(PlayerPrefKey);
					
				}
				// With no stored key, selectedItem stays null and matches the null entry, so the
				// default toggle starts on.
				if (selectedItem == item)
				{
					// SetIsOnWithoutNotify restores the saved choice without calling ItemSelected,
					// so start-up neither rewrites the preference nor logs an analytics event.
					itemView.Toggle.SetIsOnWithoutNotify(true);
					if (SelectedItemView != null)
					{
						SelectedItemView.Configure(item, SpritePrefix, DefaultItemSpriteName);
					}
				}
			}
		}

		private void ItemSelected(string item)
		{
			if (item == null)
			{
				// Deleting the key rather than storing a value is what makes AddItem select the
				// null default entry next time.
				PlayerPrefsX.DeleteKey(PlayerPrefKey);
			}
			else
			{
				PlayerPrefsX.SetString(PlayerPrefKey, item);
			}

			AEAnalyticsHelper.LogCustomizeChosen(PlayerPrefKey, item);

			if (SelectedItemView != null)
			{
				SelectedItemView.Configure(item, SpritePrefix, DefaultItemSpriteName);
			}
		}
	}

	public class CustomizeViewController : ViewController
	{
		public GameObject[] Panels;
		public string[] PanelTitles;
		public CustomizePanel PlayerCardSleevePanel;
		public CustomizePanel NemesisCardSleevePanel;
		public CustomizePanel BackgroundPanel;
		public RectTransform MageSkinPanelParent;
		public RectTransform NemesisSkinPanelParent;
		public CustomizePanel SkinPanelPrefab;
		public const string ShowingPanelKey = "CustomizeShowingPanel";

		private void Start()
		{
			PlayerCardSleevePanel.Configure(DLCHelper.AllUsablePlayerCardSleeveIdentifiers);
			NemesisCardSleevePanel.Configure(DLCHelper.AllUsableNemesisCardSleeveIdentifiers);
			BackgroundPanel.Configure(DLCHelper.AllUsableBackgroundIdentifiers);
			PopulateSkins(DLCHelper.AllPlayableMageIdentifiers, MageSkinPanelParent);
			PopulateSkins(DLCHelper.AllPlayableNemesisIdentifiers, NemesisSkinPanelParent);

			// Clamping keeps a stale stored index inside the panel range, e.g. 7 with three panels
			// becomes 2.
			int panelIndex = Mathf.Clamp(PlayerPrefsX.GetInt(ShowingPanelKey), 0, Panels.Length - 1);
			ShowPanel(Panels[panelIndex]);
		}

		public void ShowPanel(GameObject panel)
		{
			foreach (var p in Panels)
			{
				p.SetActive(panel == p);
			}

			// The panel is expected to be one of Panels, since its index picks the title and is
			// saved for the next Start.
			int panelIndex = Panels.IndexOf(panel).Value;
			this.NavigationBar.SetTitle(PanelTitles[panelIndex]);

			PlayerPrefsX.SetInt(ShowingPanelKey, panelIndex);
		}

		private void PopulateSkins(IEnumerable<string> decks, RectTransform itemParent)
		{
			foreach(var deck in decks)
            {
                var identifiers = DLCHelper.GetUsableSkinIdentifiersForDeck(deck);
                if (identifiers.Any())
                {
                    // Each deck gets its own panel object under this transform, but all their
                    // items go into the shared itemParent; the fields must be set before
                    // Configure, because AddItem reads them.
                    var skinPanel = Instantiate(SkinPanelPrefab, transform);
                    skinPanel.ItemParent = itemParent;
                    skinPanel.DefaultItemSpriteName = deck;
                    skinPanel.SpritePrefix = $"{deck}-";
                    // One key per deck keeps each deck's skin choice separate, and
                    // DefaultItemSpriteName set to the deck identifier makes the null entry show
                    // the deck's own sprite.
                    skinPanel.PlayerPrefKey = $"CustomSkin-{deck}";
                    skinPanel.Configure(identifiers);
                }
            }
		}
	}
}
