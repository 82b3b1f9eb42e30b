/*
 * Feeds news records to the main menu's news panel by writing them as JSON into a file in the test
 * data folder before the menu starts, then pages through the panel to see which titles appear.
 * Each record is an anonymous object serialized under a NewsItem key, so only the fields given are
 * present. The tests vary dates, platforms and weight to check which records are left out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    public class NewsTests : Player
    {
        /// <summary>Writes the news records into the Parse stand-in's file, then starts the main menu.</summary>
        private NewsPanel StartWithNews(params object[] items)
        {
            // The base constructor deletes the folder, so it is created again before the file is
            // written.
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(Path.Combine(DataPath, Parse.ParseClient.FileName), JsonSerializer.Serialize(new { NewsItem = items }));
            Start("MainMenu");
            return Find<NewsPanel>();
        }

        /// <summary>The titles the news box shows while paging through all of them.</summary>
        private static HashSet<string> TitlesShown(NewsPanel panel, int items)
        {
            // Pages once per record and gathers headings in a set, so a record shown more than
            // once counts once.
            var titles = new HashSet<string>();
            for (int i = 0; i < items; i++)
            {
                titles.Add(panel.HeadingLabel.text);
                panel.ShowOtherNews(1);
            }
            return titles;
        }

        [Fact]
        public void NewsOutsideItsDatesIsNotShown()
        {
            var panel = StartWithNews(
                new { objectId = "now", title = "Now", weight = 1, startDate = "2020-01-01T00:00:00Z", endDate = "2999-01-01T00:00:00Z" },
                new { objectId = "over", title = "Over", weight = 1, endDate = "2020-01-01T00:00:00Z" },
                new { objectId = "later", title = "Later", weight = 1, startDate = "2999-01-01T00:00:00Z" });

            // Only the record whose date window takes in the present is shown.
            Assert.Equal(new[] { "Now" }, TitlesShown(panel, 3));
        }

        [Fact]
        public void NewsForAnotherPlatformIsNotShown()
        {
            var panel = StartWithNews(
                new { objectId = "here", title = "Here", weight = 1, platforms = new[] { Application.platform.ToString() } },
                new { objectId = "phone", title = "Phone", weight = 1, platforms = new[] { RuntimePlatform.IPhonePlayer.ToString() } });

            // The record listing only another platform is never shown.
            Assert.Equal(new[] { "Here" }, TitlesShown(panel, 2));
        }

        [Fact]
        public void NewsWithoutWeightIsNotShownAndPagingGoesThroughTheRest()
        {
            var panel = StartWithNews(
                new { objectId = "one", title = "One", weight = 1 },
                new { objectId = "none", title = "None", weight = 0 },
                new { objectId = "two", title = "Two", weight = 3 });

            // Weight 0 hides a record; the titles are sorted so the check does not depend on
            // paging order.
            Assert.Equal(new[] { "One", "Two" }, TitlesShown(panel, 3).OrderBy(t => t));
        }

        [Fact]
        public void NewsActionOpensItsUrlWithSourceAndCodeFilledIn()
        {
            var panel = StartWithNews(
                new { objectId = "a", title = "Read on", weight = 1, buttonTitle = "Read", buttonURL = "https://example.org/news?source={SOURCE}&code={CODE}" });
            Assert.Equal("Read", panel.ButtonLabel.text);

            panel.NewsActionPressed();

            // The {SOURCE} placeholder becomes Unknown and {CODE} becomes
            // NewsHelper.PersistentCode; the last opened URL is the one checked.
            Assert.Equal("https://example.org/news?source=Unknown&code=" + NewsHelper.PersistentCode, Application.OpenedURLs.Last());
        }
    }
}
