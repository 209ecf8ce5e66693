/*
 * Gives a component-style front end to the shared CryptoObject: every Cipher instance uses one
 * lazily created static context, chosen by the factory from the configuration asset, and md5 turns
 * a string into its hex digest.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using Velrono.Extensions;

namespace Velrono.Unity.Cryptography {
    public class Cipher : Velrono.Unity.Utils.UniqueComponent<Cipher> {
        static CryptoObject staticContextProperty;
        static public CryptoObject StaticContext {
            get { 
                // Created on first access, then reused by all instances.
                if(staticContextProperty == null) {
                    staticContextProperty = CryptoObjectFactory.create ();
                }
                return staticContextProperty; 
            }
        }
        
        CryptoObject Context { get; set; }
        
        protected override void initialize ()
        {
            Context = Cipher.StaticContext;
        }
        
        public string encode (string data) {
            return Context.encrypto (data);
        }
        
        public string decode (string data) {
            return Context.decrypto (data);
        }

        static public string md5 (string value) {

            using var md5 = new MD5CryptoServiceProvider();
            var bytes = md5.ComputeHash(value.ToBytes());
            var builder = new StringBuilder ();

            for (var i = 0; i < bytes.Length; i++) {
                // x2 writes two lowercase hex digits per byte, padding with zero, so byte 10
                // becomes 0a and the 16-byte digest gives 32 characters.
                builder.Append(bytes[i].ToString("x2"));
            }

            return builder.ToString();
        }
    }
}
