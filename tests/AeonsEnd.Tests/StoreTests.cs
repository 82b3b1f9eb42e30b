/*
 * Checks that with nothing bought, only core mages and nemeses are playable and product-gated
 * objects stay hidden. It also checks that a product marked bought for a test unlocks its content.
 */
using System.Linq;
using Handelabra.AeonsEnd.Engine;
using Handelabra.AeonsEnd.View;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Handelabra.AeonsEnd.Tests
{
    public class StoreTests : Player
    {
        /// <summary>An object carrying HideIfProductNotPurchased for the product, woken as a scene's object is.</summary>
        private static GameObject ObjectOnlyForProduct(string productId)
        {
            var go = new GameObject(productId);
            // The object is made inactive before the component is added. The component's wake-up
            // then runs on activation, with ProductID already set, rather than inside
            // AddComponent.
            go.SetActive(false);
            go.AddComponent<HideIfProductNotPurchased>().ProductID = productId;
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void EverythingIsUnpaidByDefault()
        {
            Start("MainMenu");

            Assert.True(DLCManager.Initialized);
            Assert.All(GameConstants.SteamProductIDs.Keys, id => Assert.False(DLCHelper.IsProductPurchased(id)));
            Assert.Equal(GameConstants.CoreGameMageIdentifiers, DLCHelper.AllPlayableMageIdentifiers);
            Assert.Equal(GameConstants.CoreGameNemesisIdentifiers, DLCHelper.AllPlayableNemesisIdentifiers);
            Assert.False(DLCHelper.IsMagePlayable(GameConstants.AvailableMageIdentifiers.Except(GameConstants.CoreGameMageIdentifiers).First()));
            Assert.False(ObjectOnlyForProduct(Purchaser.ArtworkPack01Identifier).activeSelf);
        }

        [Fact]
        public void ATestsOwnCallMarkingAProductBoughtUnlocksIt()
        {
            // The product is marked before the scene starts, so DLC state is read with it already
            // bought. The finally block clears the mark so later tests see nothing bought.
            UnityPurchasing.MarkBoughtForTest(Purchaser.ArtworkPack01Identifier);
            try
            {
                Start("MainMenu");

                Assert.True(DLCHelper.IsProductPurchased(Purchaser.ArtworkPack01Identifier));
                Assert.False(DLCHelper.IsProductPurchased(Purchaser.SouvenirPack01Identifier));
                // ArtworkPack01 makes Fume playable but not Seril.
                Assert.True(DLCHelper.IsMagePlayable(MageIdentity.Fume));
                Assert.False(DLCHelper.IsMagePlayable(MageIdentity.Seril));
                Assert.True(ObjectOnlyForProduct(Purchaser.ArtworkPack01Identifier).activeSelf);
            }
            finally
            {
                UnityPurchasing.MarkBoughtForTest(Purchaser.ArtworkPack01Identifier, false);
            }
        }
    }
}
