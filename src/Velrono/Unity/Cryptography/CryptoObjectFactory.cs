/*
 * Loads the crypto settings asset from Resources and maps its Type to a CryptoObject subclass.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Velrono.Unity.Cryptography {
    public class CryptoObjectFactory {
        static public CryptoObject create () {
            // Resources.Load returns null when no asset is at this path, and reading
            // constants.Type would then throw.
            var constants = Resources.Load<CryptoObjectConstants>("Configurations/CryptoObjectConstants");
            return CryptoObjectFactory.create(constants);
        }

        static CryptoObject create (CryptoObjectConstants constants) {

            switch (constants.Type) {
                // Unlisted values fall through to None; Custrom shares the AES class below.
                default:
                case CryptoObjectConstants.CryptoType.None:
                    return new NonCryptoObject(constants);
                
                case CryptoObjectConstants.CryptoType.AES:
                case CryptoObjectConstants.CryptoType.Custrom:
                    return new AesCryptoObject(constants);
                
                case CryptoObjectConstants.CryptoType.TripleDES:
                    return new TripleDesCryptoObject(constants);
            }
        }
    }
}
