/*
 * Singleton bridge between the game and IAPManager. It starts store initialization, maps numeric
 * product slots to ShopProductNames, and copies each product's owned state into IAPPerfs. Both the
 * initialization result and successful purchases write through RefreshADs or RefreshSkin.
 * UpdateEvent is raised after a successful store refresh so listeners can reread IAPPerfs.
 * Purchase methods report false at once if the store is not initialized; otherwise the result
 * arrives when IAPManager answers.
 */
using System;
using System.Collections.Generic;
using IAPPackage;
using UnityEngine;
using UnityEngine.Events;

namespace IAPPackage {
    public class IAPHelper {
        public delegate void ProductStatusUpdate();
        private static readonly int SKIN_1 = 1;
        private static readonly int SKIN_END = 100;
        
        private static readonly int REMOVE_ADS = 101;
        /// <summary>
        /// Left without an initializer, so it is 0 and a skin index is used directly as the
        /// _productMap key. Index 1 maps to Skin1, and an index with no entry makes the lookup
        /// throw.
        /// </summary>
        private static readonly int SKIN_BEGIN;
        
        /// <summary>
        /// Never assigned in this class, so it stays false and print logs nothing.
        /// </summary>
        private static bool _isDebug;
        public event ProductStatusUpdate UpdateEvent;
        
        private bool _initializationInProgress;
        private static IAPHelper instance;
        private readonly Dictionary<int, ShopProductNames> _productMap = new Dictionary<int, ShopProductNames>();

        private IAPHelper() {
            if (!IAPManager.Instance.IsInitialized() && !_initializationInProgress) {
                _initializationInProgress = true;
                // InitializeResult runs when IAPManager finishes and clears the in-progress flag.
                IAPManager.Instance.InitializeIAPManager(InitializeResult);
            }

            _productMap.Add(SKIN_1,ShopProductNames.Skin1);
            _productMap.Add(REMOVE_ADS,ShopProductNames.Removeads);
        }

        public static IAPHelper Instance {
            get {
                if (instance == null) {
                    instance = new IAPHelper();
                } 
                return instance;
            }
        }
        private void InitializeResult(IAPOperationStatus status, string message,
            List<StoreProduct> shopProducts) {
            print("InitializeResult");
            _initializationInProgress = false;
            // On failure nothing is written, so IAPPerfs keeps the flags it already had and
            // UpdateEvent is not raised.
            if (status == IAPOperationStatus.Success) {
                UpdateProduct(shopProducts);
            } else {
            }
        }

        private void UpdateProduct(List<StoreProduct> shopProducts) {
            print("UpdateProduct");
            for (int i = 0; i < shopProducts.Count; i++) {
                StoreProduct product = shopProducts[i];
                bool activated = product.active;
                ShopProductNames item =
                    IAPManager.Instance.ConvertNameToShopProduct(shopProducts[i].productName);
                print("UpdateProduct name : " + item + " active: " + activated);
                // Every product other than Removeads is treated as a skin and stored under its
                // enum name, whether or not _productMap lists it.
                switch (item) {
                    case ShopProductNames.Removeads:
                        RefreshADs(activated);
                        break;
                    default:
                        RefreshSkin(item, activated);
                        break;
                }
            }

            // Raised once after the whole list is written, even for an empty list, so listeners
            // see the complete set of flags.
            if (UpdateEvent != null) {
                UpdateEvent();
            }
        }

        private void RefreshADs(bool removed) {
            print("RefreshADs :" + removed);
            IAPPerfs.Instance.SetRemoveAds(removed);
        }

        private void RefreshSkin(ShopProductNames product, bool bought) {
            print("RefreshSkin :" + product);
            IAPPerfs.Instance.SetProductItem(product, bought);
        }

        /// <summary>
        /// The result arrives through action: immediately with false if the store is not ready,
        /// otherwise once the purchase callback fires. Only a successful purchase sets the
        /// remove-ads flag.
        /// </summary>
        public void BuyRemovedAds(Action<bool> action) {
            if (!IAPManager.Instance.IsInitialized()) {
                action(false);
                return;
            }

            ShopProductNames name = _productMap[REMOVE_ADS];
            print("BuyRemovedAds");

            IAPManager.Instance.BuyProduct(name,
                (status, message, product) => {
                    bool state = false;
                    if (status == IAPOperationStatus.Success) {
                        RefreshADs(true);
                        state = true;
                    } 
                    print("productName : " + name + " Status " + state);
                    action(state);
                })
                ;
        }

        public void BuySkin(int skinIndex, Action<int,bool> action) {
            if (!IAPManager.Instance.IsInitialized()) {
                action(skinIndex,false);
                return;
            }

            ShopProductNames name = _productMap[skinIndex+SKIN_BEGIN];
            print("BuySkin : " + name);

            IAPManager.Instance.BuyProduct(name, (status, message, product) => {
                bool state = false;
                if (status == IAPOperationStatus.Success) {
                    RefreshSkin(ShopProductNames.Skin1, true); 
                    state = true;
                } 
                print("productName : " + name + " Status " + state);
                // The skin index is passed back so the caller can tell which skin the result
                // belongs to.
                action(skinIndex,state);
            });
        }

        public bool IsAdsRemoved() {
            return IAPPerfs.Instance.IsAdsRemoved();
        }

        public bool IsPurchesSkin(int skinIndex) {
            // Reads the stored flag rather than asking the store, so the answer reflects the last
            // refresh or purchase.
            ShopProductNames item = _productMap[skinIndex+SKIN_BEGIN];
            return IAPPerfs.Instance.IsProductItem(item);
        }

        private void print(string str) {
            if (_isDebug) {
                Debug.Log("TJTJ: " + str);
            }
        }
    }
}
