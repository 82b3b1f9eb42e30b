/*
 * Opens the credits screen and checks that toggling its contents moves from the first of its two
 * pages to the second and back again, so the pages cycle rather than stop at the last.
 */
using Handelabra.AeonsEnd.View;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    public class CreditsTests : Player
    {
        [Fact]
        public void ToggleContentsCyclesThePages()
        {
            Start("Credits");
            var credits = Find<CreditsViewController>();
            Assert.Equal(2, credits.Contents.Length);
            Assert.Contains("Kevin Riley", credits.ContentLabel.text);

            credits.ToggleContents();
            Assert.Equal(credits.Contents[1].text, credits.ContentLabel.text);

            credits.ToggleContents();
            Assert.Equal(credits.Contents[0].text, credits.ContentLabel.text);
        }
    }
}
