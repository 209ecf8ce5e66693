/*
 * Pass-through CryptoObject used for the None type: strings come back unchanged, and its providers
 * stay null because neither override touches them.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Velrono.Unity.Cryptography {
    public class NonCryptoObject : CryptoObject {
        
        public NonCryptoObject (CryptoObjectConstants constants) : base(constants) {
        }
        
        override public string encrypto (string source) {
            return source;
        }
        
        override public string decrypto (string source) {
            return source;
        }
        
        /// <summary>
        /// Returning null keeps the base constructor from building any provider.
        /// </summary>
        override public SymmetricAlgorithm createProvider (string key, int keySize, int blockSize, PaddingMode padding, CipherMode mode) {
            return null;
        }
    }
}
