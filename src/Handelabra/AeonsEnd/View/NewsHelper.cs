using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Handelabra.AeonsEnd.View
{
    public static class NewsHelper
    {
        private static IEnumerable<NewsItem> CachedNewsItems = null;
        public static DateTime? LastUpdated { get; private set; } = null;

        // Defers actual pickup & caching to be done by the panel controller since it's our UI
        public static NewsItem DisplayNewsItem { get; private set; } = null;

        public static int RefreshInterval = 60; // seconds

        private static string UpdatedKey = "CachedNewsUpdated";
        private static string CodeKey = "NewsCodeKey";

        private static string ImageCachePrefix = "news-";

        private static string CodeTemplate = "{CODE}";
        private static string SourceTemplate = "{SOURCE}";

        public static bool ShouldUpdate
        {
            get
            {
                if (PlayerPrefsX.HasKey(UpdatedKey) && CachedNewsItems != null)
                {
                    var lastUpdated = DateTime.FromBinary(Convert.ToInt64(PlayerPrefsX.GetString(UpdatedKey)));
                    Debug.Log($"last updated was {lastUpdated}");

                    if (lastUpdated.AddSeconds(RefreshInterval) > DateTime.Now)
                    {
                        Debug.Log("too soon to update");
                        return false;
                    }
                }
                return true;
            }
        }

        public static void UpdateNewsItems()
        {
            LastUpdated = null;
            
            try
            {
                var query = new Parse.ParseQuery<NewsItem>("NewsItem").WhereGreaterThan("weight", 0);

                int build = CurrentBundleVersion.versionCode;
                string platform = BuildInfo.Platform;
                string store = BuildInfo.Store;
                string[] expansions = DLCManager.PurchasedProducts.Select(p => p.definition.id).ToArray();

                query.FindAsync()
                    .OnMainThread()
                    .ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                        {
                            Debug.LogError("PARSE: Exception querying for news items.");
                            Debug.LogException(t.Exception);
                            LastUpdated = DateTime.Now;
                            return;
                        }

                        CachedNewsItems = t.Result
                            .Where(n =>
                            {
                                if (!n.ContainsKey("minBuild") || build >= n.MinBuild)
                                    if (!n.ContainsKey("maxBuild") || build <= n.MaxBuild)
                                        if (!n.ContainsKey("platforms") || n.Platforms.Contains(platform))
                                            if (!n.ContainsKey("stores") || n.Stores.Contains(store))
                                                if (!n.ContainsKey("ownedExpansions") || n.OwnedExpansions.All(e => expansions.Contains(e)))
                                                    if (!n.ContainsKey("missingExpansions") || !n.MissingExpansions.Any(e => expansions.Contains(e)))
                                                        if (!n.ContainsKey("startDate") || n.StartDate <= DateTime.UtcNow)
                                                            return !n.ContainsKey("endDate") || n.EndDate >= DateTime.UtcNow;

                                return false;
                            });

                        var totalWeight = CachedNewsItems.Sum(n => n.Weight);

                        var choice = UnityEngine.Random.Range(1, totalWeight + 1);

                        DisplayNewsItem = null;

                        foreach (var item in CachedNewsItems)
                        {
                            if (choice <= item.Weight)
                            {
                                DisplayNewsItem = item;
                                break;
                            }
                            choice -= item.Weight;
                        }

                        if (DisplayNewsItem == null)
                        {
                            Debug.LogWarning($"Somehow didn't select a news item!");

                            // Choose the last one, since that covers the sum(weight) case
                            DisplayNewsItem = CachedNewsItems.LastOrDefault();
                        }

                        LastUpdated = DateTime.Now;
                    });
            }
            catch (System.AggregateException exception)
            {
                Debug.LogError("PARSE: Exception querying for news items, Parse is probably not initialized.");

                foreach (var inner in exception.InnerExceptions)
                {
                    Debug.LogException(inner);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("PARSE: Exception querying for news items, Parse is probably not initialized.");
                Debug.LogException(exception);
            }
        }

        public static void StoreUpdatedTime()
        {
            var now = DateTime.Now;

            var nowKey = Convert.ToString(now.ToBinary());

            PlayerPrefsX.SetString(UpdatedKey, nowKey);
            PlayerPrefsX.Save();
        }

        public static void DisplayRelativeItem(int offset)
        {
            if (DisplayNewsItem != null && CachedNewsItems != null)
            {
                var thisIndex = CachedNewsItems.Select(n => n.ObjectId).IndexOf(DisplayNewsItem.ObjectId);
                if (thisIndex != null)
                {
                    var nextIndex = thisIndex + offset;
                    if (nextIndex >= CachedNewsItems.Count())
                        nextIndex = 0;
                    else if (nextIndex < 0)
                        nextIndex = CachedNewsItems.Count() - 1;

                    DisplayNewsItem = CachedNewsItems.ElementAt(nextIndex.Value);
                }
            }
        }

        public static string CachedNewsImagePath
        {
            get
            {
                var url = DisplayNewsItem.ImageURL;

                if (url != null)
                {
                    return $"{Application.temporaryCachePath}/{ImageCachePrefix}{url.GetHashCode()}";
                }

                return null;
            }
        }

        public static void SaveImage(string path, byte[] bytes)
        {
            if (path != null)
            {
                try
                {
                    System.IO.File.WriteAllBytes(path, bytes);
                }
                catch (Exception exc)
                {
                    Debug.LogError($"Error saving news image");
                    Debug.LogException(exc);
                }
            }
        }

        public static Texture2D CachedNewsImageTexture
        {
            get
            {
                var path = CachedNewsImagePath;

                if (path != null && System.IO.File.Exists(path))
                {
                    try
                    {
                        var bytes = System.IO.File.ReadAllBytes(path);
                        var texture = new Texture2D(4, 4);
                        texture.LoadImage(bytes);

                        return texture;
                    }
                    catch (Exception exc)
                    {
                        Debug.LogException(exc);
                    }
                }

                return null;
            }
        }

        public static string ReplaceURLTemplates(string url)
        {
            if (url != null)
            {
                if (url.Contains(NewsHelper.SourceTemplate))
                {
                    var source = "Unknown";

                    #if UNITY_STANDALONE_WIN
                    source = "Steam";
                    #endif

                    url = url.Replace(NewsHelper.SourceTemplate, source);
                }

                if (url.Contains(NewsHelper.CodeTemplate))
                {
                    url = url.Replace(NewsHelper.CodeTemplate, NewsHelper.PersistentCode);
                }
            }

            return url;
        }

        public static string PersistentCode
        {
            get
            {
                var code = PlayerPrefsX.GetString(CodeKey, null);

                if (string.IsNullOrEmpty(code))
                {
                    code = GenerateCode();
                    Debug.Log($"Generated code {code}");

                    PlayerPrefsX.SetString(CodeKey, code);
                }

                return code;
            }
        }

        private static string GenerateCode()
        {
            var salt1 = 745;
            var salt2 = 0x6a;
            var salt3 = 0x37;

            Debug.Log($"now: {(int)DateTime.Now.ToFileTimeUtc()} tick: {Environment.TickCount}");

            UnityEngine.Random.InitState((int)DateTime.Now.ToFileTimeUtc() + Environment.TickCount);
            var b0 = UnityEngine.Random.Range(0, 256);
            var b1 = UnityEngine.Random.Range(0, 256);
            var b2 = UnityEngine.Random.Range(0, 256);
            var b3 = UnityEngine.Random.Range(0, 256);

            int c0 = (((b0 + b3) % 256) ^ salt1);
            int c1 = (((b2 + b3) % 256) ^ salt2);
            int c2 = (((b1 * b2) % 256) ^ salt3);

            return $"{b0:x2}{c0:x2}{b1:x2}{c1:x2}{b2:x2}{c2:x2}{b3:x2}".ToUpper();
        }
    }
}
