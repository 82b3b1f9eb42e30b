/*
 * Shows the news item currently selected in NewsHelper's static state. Start draws whatever is
 * already cached and, if NewsHelper says a refresh is due and ParseManager is initialized, begins
 * a refresh coroutine. That coroutine waits for the query to finish, stores the refresh time and
 * redraws. The button opens the item's URL with its templates filled in, and ShowOtherNews steps
 * through the cached items.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.AeonsEnd.View
{
    public class NewsPanel : MonoBehaviour
    {
        public TextMeshProUGUI HeadingLabel;
        public TextMeshProUGUI DescriptionLabel;
        public Button Button;
        public TextMeshProUGUI ButtonLabel;
        
        private void Start()
        {
            UpdateNewsArea();

            if (NewsHelper.ShouldUpdate && ParseManager.Initialized)
            {
                StartCoroutine(RefreshNews());
            }
        }
        
        private void Update()
        {
        }

        private void UpdateNewsArea()
        {
            // With no item selected, the labels keep whatever text they already had.
            if (NewsHelper.DisplayNewsItem != null)
            {
                HeadingLabel.text = NewsHelper.DisplayNewsItem.Title;
                DescriptionLabel.text = NewsHelper.DisplayNewsItem.Description;
                
                if (Button != null)
                {
                    string label = NewsHelper.DisplayNewsItem.ButtonTitle;
                    string url = NewsHelper.DisplayNewsItem.ButtonURL;

                    // The button appears only when both its title and URL are non-empty.
                    if (!string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(url))
                    {
                        Button.gameObject.SetActive(true);
                        ButtonLabel.text = label;
                    }
                    else
                    {
                        Button.gameObject.SetActive(false);
                    }
                }
            }
        }

        private IEnumerator RefreshNews()
        {
            NewsHelper.UpdateNewsItems();

            // UpdateNewsItems resets LastUpdated to null and sets it again when the query
            // completes, on failure as well as success. This loop polls once per frame until then.
            while (NewsHelper.LastUpdated == null)
            {
                yield return null;
            }
            
            // Persists the refresh time that ShouldUpdate compares against RefreshInterval (60
            // seconds) on the next Start.
            NewsHelper.StoreUpdatedTime();

            UpdateNewsArea();
        }

        public void NewsActionPressed()
        {
            if (NewsHelper.DisplayNewsItem != null && !string.IsNullOrEmpty(NewsHelper.DisplayNewsItem.ButtonURL))
                Application.OpenURL(NewsHelper.ReplaceURLTemplates(NewsHelper.DisplayNewsItem.ButtonURL));
        }

        /// <summary>
        /// DisplayRelativeItem wraps around the ends. For example, +1 from the last item moves to
        /// the first, and -1 from the first moves to the last.
        /// </summary>
        public void ShowOtherNews(int offset)
        {
            if (NewsHelper.DisplayNewsItem != null)
            {
                NewsHelper.DisplayRelativeItem(offset);
                UpdateNewsArea();
            }
        }
    }
}
