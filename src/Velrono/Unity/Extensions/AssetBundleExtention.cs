/*
 * Loads one asset, then Unload(false) frees the bundle while keeping loaded assets, so the bundle
 * is unusable afterwards.
 */
using UnityEngine;

namespace Velrono.Unity.Extensions {
    public static class AssetBundleExtention {
        public static T LoadAssetToUnload<T> (this AssetBundle self, string name) where T : UnityEngine.Object {
            T result = self.LoadAsset<T> (name);
            self.Unload (false);
            return result;
        }
    }
}
