/*
 * Supplies the AES provider that the CryptoObject base constructor builds twice, once from the
 * encryption key and once from the decryption key.
 */
using UnityEngine;
using System.Security.Cryptography;
using Velrono.Extensions;

namespace Velrono.Unity.Cryptography {
    public class AesCryptoObject : CryptoObject {
        
        public AesCryptoObject (CryptoObjectConstants constants) : base(constants) {
        }
        
        override public SymmetricAlgorithm createProvider (string key, int keySize, int blockSize, PaddingMode padding, CipherMode mode) {
            AesManaged client = new AesManaged ();
            // KeySize is set before Key because changing KeySize replaces any current key with a
            // random one.
            client.KeySize = keySize;
            client.BlockSize = blockSize;
            client.Padding = padding;
            client.Key = key.ToBytes ();
            client.IV = new byte[16];
            client.Mode = mode;
            
            return client;
        }
    }
}
