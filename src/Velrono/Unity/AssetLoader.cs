/*
 * Builds download URLs for asset bundles and fetches them through Unity's bundle cache with UniRx.
 * Each name becomes its MD5 hex file name on the configured server, optionally with the CRC as a
 * query, and the CacheInfo and list overloads all funnel into the first startCacheOrDownload.
 */
using UnityEngine;
using System;

namespace Velrono.Unity {
    using UniRx;
    using System.Collections.Generic;
    using System.Linq;

    public class AssetLoader {
        public class CacheInfo {
            public string Name { get; set; }
            public Hash128 Hash { get; set; }
            public uint CRC { get; set; }
        }

        static public string getDownloadUrl(string name) {
            Debug.logger.Log("Name: " + name + ", Hash: " + Cryptography.Cipher.md5(name));
            return GameConfig.Asset_Server_Url + "/" + UnityEnv.AssetBundleDirectoryName + "/" + Velrono.Unity.Cryptography.Cipher.md5(name) + ".asset";
        }
        static public string getDownloadUrl(string name, uint crc) {

            return getDownloadUrl(name) + "?crc=" + crc;
        }

        //캐시초기화
        static public void cleanCache() {
            Caching.CleanCache();
        }

        static public IObservable<AssetBundle> startCacheOrDownload(string name, Hash128 hash, uint crc, int retryCount = 3, bool hasCrcQuery = true) {
            string url = hasCrcQuery
                ? getDownloadUrl(name, crc)
                : getDownloadUrl(name);
            // The hash picks the cached version, and the crc is still checked when the query is
            // left out; Retry resubscribes after an error, which starts the request over.
            return ObservableWWW.LoadFromCacheOrDownload(url, hash, crc).Retry(retryCount);
        }

        static public IObservable<AssetBundle> startCacheOrDownload(CacheInfo info, int retryCount = 3, bool hasCrcQuery = true) {
            return startCacheOrDownload(info.Name, info.Hash, info.CRC, retryCount, hasCrcQuery);
        }

        static public IObservable<AssetBundle[]> startCacheOrDownload(IEnumerable<CacheInfo> list, int retryCount = 3, bool hasCrcQuery = true) {
            // WhenAll emits one array, in list order, after every download finishes, and fails if
            // any one of them fails.
            return Observable.WhenAll(list.Select(x => {
                return startCacheOrDownload(x.Name, x.Hash, x.CRC, retryCount, hasCrcQuery);
            }));
        }
    }
}
