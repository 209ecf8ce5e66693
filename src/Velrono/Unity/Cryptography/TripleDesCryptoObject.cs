/*
 * Supplies the TripleDES provider that the CryptoObject base builds for encryption and decryption.
 */
using UnityEngine;
using System.Security.Cryptography;
using Velrono.Extensions;

namespace Velrono.Unity.Cryptography {
    public class TripleDesCryptoObject : CryptoObject {
        
        public TripleDesCryptoObject (CryptoObjectConstants constants) : base(constants) {
        }

        override public SymmetricAlgorithm createProvider (string key, int keySize, int blockSize, PaddingMode padding, CipherMode mode) {
            TripleDESCryptoServiceProvider client = new TripleDESCryptoServiceProvider ();
            // blockSize is ignored since TripleDES uses a fixed 64-bit block; KeySize precedes Key
            // so the assigned key is not replaced.
            client.KeySize = keySize;
            client.Padding = padding;
            client.Key = key.ToBytes ();
            client.IV = new byte[8];
            client.Mode = mode;

            return client;
        }
    }
}
