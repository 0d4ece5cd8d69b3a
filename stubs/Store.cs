// Stand-in for the store plug-in that IAPHelper calls. No store is asked: purchases answer unpaid
// unless a test's own call sets approve, and what was bought is kept in memory only.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum IAPOperationStatus {
    Success,
    Fail
}

/// <summary>
/// The game's products.
/// </summary>
public enum ShopProductNames {
    Skin1,
    Removeads
}

public sealed class StoreProduct {
    public string productName;
    public bool active;
}

/// <summary>
/// Initialising answers on the next frame, as a store answers later; buying answers at once.
/// </summary>
public sealed class IAPManager : MonoBehaviour {
    private static IAPManager instance;

    public bool approve;
    private bool initialized;
    private Action<IAPOperationStatus, string, List<StoreProduct>> initializing;
    private readonly HashSet<ShopProductNames> bought = new HashSet<ShopProductNames>();

    public static IAPManager Instance {
        get {
            if(instance == null) {
                instance = new GameObject("IAPManager").AddComponent<IAPManager>();
            }
            return instance;
        }
    }

    public bool IsInitialized() {
        return initialized;
    }

    public void InitializeIAPManager(Action<IAPOperationStatus, string, List<StoreProduct>> callback) {
        initializing = callback;
    }

    private void Update() {
        if(initializing == null) {
            return;
        }
        Action<IAPOperationStatus, string, List<StoreProduct>> callback = initializing;
        initializing = null;
        initialized = true;
        List<StoreProduct> products = new List<StoreProduct>();
        foreach(ShopProductNames name in Enum.GetValues<ShopProductNames>()) {
            products.Add(new StoreProduct { productName = name.ToString(), active = bought.Contains(name) });
        }
        callback(IAPOperationStatus.Success, "", products);
    }

    public ShopProductNames ConvertNameToShopProduct(string productName) {
        return Enum.Parse<ShopProductNames>(productName);
    }

    public void BuyProduct(ShopProductNames product, Action<IAPOperationStatus, string, StoreProduct> callback) {
        if(!approve) {
            callback(IAPOperationStatus.Fail, "unpaid", null);
            return;
        }
        bought.Add(product);
        callback(IAPOperationStatus.Success, "", new StoreProduct { productName = product.ToString(), active = true });
    }
}
