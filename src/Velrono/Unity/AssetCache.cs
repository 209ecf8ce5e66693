/*
 * Pairs a loaded AssetBundle with the version number and CRC it was fetched with, and loads typed
 * assets out of it.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Velrono.Unity {
    public class AssetCache {
        public AssetCache (AssetBundle assetBundle, int version, uint crc) {
            this.AssetBundle = assetBundle;
            this.Version = version;
            this.CRC = crc;
        }

        public AssetBundle AssetBundle { get; set; }

        public int Version { get; set; }
        public uint CRC { get; set; }

        public T loadAsset<T> (string name) where T : UnityEngine.Object {
            // The as cast yields null when the asset is missing or is of another type.
            return AssetBundle.LoadAsset (name, typeof (T)) as T;
        }
    }
}
