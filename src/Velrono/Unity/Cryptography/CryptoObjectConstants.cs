/*
 * Serialized settings asset that CryptoObjectFactory loads from Resources to choose the algorithm,
 * its mode, padding, sizes and the two keys.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

namespace Velrono.Unity.Cryptography {
    public class CryptoObjectConstants : ScriptableObject {
        public enum CryptoType {
            None, 
            AES, 
            TripleDES,
            Custrom
        }
        
        [SerializeField] public CryptoObjectConstants.CryptoType Type;
        [SerializeField] public PaddingMode Padding;
        [SerializeField] public CipherMode Mode;
        [SerializeField] public int KeySize;
        /// <summary>
        /// Block size in bits; the TripleDES provider does not use it.
        /// </summary>
        [SerializeField] public int BlockSize;
        [SerializeField] public bool SendAndReceive;
        [SerializeField] public string EncKey;
        [SerializeField] public string DecKey = string.Empty;
    }
}
