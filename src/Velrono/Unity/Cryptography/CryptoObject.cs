/*
 * Base for the string encryptors: the constructor builds separate encrypt and decrypt providers
 * from the constants, encrypto returns Base64 ciphertext and decrypto reverses it, with subclasses
 * only choosing the algorithm.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;
using Velrono.Extensions;

namespace Velrono.Unity.Cryptography {
    public abstract class CryptoObject {
        public CryptoObject (CryptoObjectConstants constants) {
            this.Constants = constants;
            // createProvider is virtual and called here, so a subclass override runs before that
            // subclass's own constructor body.
            this.Encrypto = createProvider (Constants.EncKey, Constants.KeySize, Constants.BlockSize, Constants.Padding, Constants.Mode);
            this.Decrypto = createProvider (Constants.DecKey, Constants.KeySize, Constants.BlockSize, Constants.Padding, Constants.Mode);
        }
        
        public CryptoObjectConstants Constants { get; set; }
        
        public SymmetricAlgorithm Encrypto { get; set; }
        
        public SymmetricAlgorithm Decrypto { get; set; }

        byte[] cipher (byte[] source, ICryptoTransform crypt) {
            byte[] result;
            
            using (var stream = new MemoryStream ()) {
                using (var crypto = new CryptoStream (stream, crypt, CryptoStreamMode.Write)) {
                    crypto.Write (source, 0, source.Length);
                    // FlushFinalBlock writes the last padded block; without it the output would
                    // lack its final bytes.
                    crypto.FlushFinalBlock ();
                    result = stream.ToArray ();
                }
            }
            
            return result;
        }
        
        public virtual string encrypto (string source) {
            byte[] encrypted = cipher (source.ToBytes (), Encrypto.CreateEncryptor (Encrypto.Key, Encrypto.IV));
            return encrypted.ToBase64 ();
        }
        
        public virtual string decrypto (string source) {
            try {
                byte[] decoded = Convert.FromBase64String (source);
                byte[] decrypted = cipher (decoded, Decrypto.CreateDecryptor (Decrypto.Key, Decrypto.IV));
                return decrypted.FromBytes ();
            }
            catch (FormatException) {
                return source;
            }
        }
        
        /// <summary>
        /// The base returns null, leaving Encrypto and Decrypto null unless a subclass overrides
        /// it.
        /// </summary>
        public virtual SymmetricAlgorithm createProvider (string key, int keySize, int blockSize, PaddingMode padding, CipherMode mode) {
            return null;
        }
    }
}
