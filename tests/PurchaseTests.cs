/*
 * Tests that IAPHelper only reports removed ads or an owned skin after a purchase the store
 * approves, with IAPManager.approve deciding each answer. xUnit builds the StoreSync fixture once
 * for the PurchaseTests class, before any of its tests. The fixture stores owned states, asks for
 * ad removal before the store has answered, and then runs one frame. Each test then clears
 * PlayerPrefs again and sets approval off, so it starts with nothing owned.
 */
using IAPPackage;
using UnityEngine;
using Xunit;

/// <summary>
/// The first use of IAPHelper.Instance in the run: stale stored states, a purchase asked of an
/// approving store before it has answered, then one frame.
/// </summary>
public sealed class StoreSync {
    /// <summary>
    /// Nullable, so the assertion fails if the callback never ran at all, not only if it answered
    /// true.
    /// </summary>
    public bool? answerBeforeStore;
    public bool updated;

    public StoreSync() {
        PlayerPrefs.DeleteAll();
        IAPPerfs.Instance.SetRemoveAds(true);
        IAPPerfs.Instance.SetProductItem(ShopProductNames.Skin1, true);
        IAPManager.Instance.approve = true;

        IAPHelper helper = IAPHelper.Instance;
        helper.BuyRemovedAds(bought => answerBeforeStore = bought);
        IAPManager.Instance.approve = false;
        // Subscribed after the early purchase but before the frame, so it records only updates
        // raised during that frame.
        helper.UpdateEvent += () => updated = true;
        // During this frame the store answers; the tests expect the stored states to be
        // overwritten to not owned and UpdateEvent to have been raised.
        EngineLoop.Frame(1f / 60f);
    }
}

public sealed class PurchaseTests : IClassFixture<StoreSync> {
    private readonly StoreSync sync;
    private readonly IAPHelper helper = IAPHelper.Instance;

    public PurchaseTests(StoreSync sync) {
        this.sync = sync;
        PlayerPrefs.DeleteAll();
        IAPManager.Instance.approve = false;
    }

    [Fact]
    public void StoreStatesAreSavedOnceTheStoreAnswers() {
        Assert.False(sync.answerBeforeStore);
        Assert.True(sync.updated);
        Assert.False(IAPPerfs.Instance.IsAdsRemoved());
        Assert.False(IAPPerfs.Instance.IsProductItem(ShopProductNames.Skin1));
    }

    [Fact]
    public void RemovingAdsNeedsAPaidPurchase() {
        // Stays null if no answer comes; a refused purchase must answer false and leave ads in
        // place.
        bool? bought = null;
        helper.BuyRemovedAds(answer => bought = answer);
        Assert.False(bought);
        Assert.False(helper.IsAdsRemoved());

        IAPManager.Instance.approve = true;
        helper.BuyRemovedAds(answer => bought = answer);
        Assert.True(bought);
        Assert.True(helper.IsAdsRemoved());
    }

    [Fact]
    public void ASkinNeedsAPaidPurchase() {
        bool? bought = null;
        helper.BuySkin(1, (skin, answer) => bought = answer);
        Assert.False(bought);
        Assert.False(helper.IsPurchesSkin(1));

        IAPManager.Instance.approve = true;
        helper.BuySkin(1, (skin, answer) => bought = answer);
        Assert.True(bought);
        Assert.True(helper.IsPurchesSkin(1));
    }
}
