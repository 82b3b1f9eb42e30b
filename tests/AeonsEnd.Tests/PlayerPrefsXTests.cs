/*
 * Checks that protected prefs do not show their values in the saved prefs file, read back after
 * the file is loaded again, and cannot be read under a different key.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    public class PlayerPrefsXTests : Player
    {
        [Fact]
        public void ProtectedValuesAreNotPlainTextAndSurviveARestart()
        {
            PlayerPrefsX.SetProtectedString("PayoutCache", "SouvenirPack01");
            PlayerPrefsX.SetProtectedInt("Unlocks", 4242);
            PlayerPrefsX.SetBool("CompletedTutorial", true);

            string file = File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json"));
            Assert.DoesNotContain("SouvenirPack01", file);
            Assert.DoesNotContain("4242", file);

            Application.persistentDataPath = DataPath; // a restart reads the file again
            Assert.Equal("SouvenirPack01", PlayerPrefsX.GetProtectedString("PayoutCache", null));
            Assert.Equal(4242, PlayerPrefsX.GetProtectedInt("Unlocks", 0));
            Assert.True(PlayerPrefsX.GetBool("CompletedTutorial"));
        }

        [Fact]
        public void AProtectedValueCopiedToAnotherKeyReadsAsTheDefault()
        {
            PlayerPrefsX.SetProtectedInt("Unlocks", 7);
            // The stored text under Unlocks is copied unchanged to a new key through plain
            // PlayerPrefs, so only the key differs; GetProtectedInt then returns the given default
            // of -1 instead of 7.
            PlayerPrefs.SetString("Stolen", PlayerPrefs.GetString("Unlocks"));

            Assert.Equal(-1, PlayerPrefsX.GetProtectedInt("Stolen", -1));
        }
    }
}
