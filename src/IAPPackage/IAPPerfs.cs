/*
 * Singleton PlayerPrefs store for purchase flags. remove_ads is kept under a fixed key and each
 * product under its ShopProductNames enum name, as 1 or 0. Missing keys read as not owned, and
 * creation is locked so concurrent first access builds one instance.
 */
using IAPPackage;
using UnityEngine;

namespace IAPPackage {
    public class IAPPerfs : AbsPerfs{
        private static readonly object _lock = new object();
        private static IAPPerfs _instance;

        private IAPPerfs() {
        }

        public static IAPPerfs Instance {
            get {
                lock (_lock) {
                    if (_instance == null) {
                        _instance = new IAPPerfs();
                    }
                }

                return _instance;
            }
        }

        public void SetRemoveAds(bool value) {
            SetBool("remove_ads", value);
        }

        public bool IsAdsRemoved() {
            return GetBool("remove_ads", false);
        }

        public void SetProductItem(ShopProductNames item, bool flag){
            SetBool(item.ToString(), flag);
        }

        public bool IsProductItem(ShopProductNames item){
            return GetBool(item.ToString(), false);
        }
    }
}
