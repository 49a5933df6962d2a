/*
 * Symmetric string encryptor built on System.Security.Cryptography. Encrypt turns text into bytes,
 * Decrypt turns bytes back into text, and the virtual CreateSymmetricKey lets a subclass pick the
 * algorithm. As shown, Encrypt returns null and Decrypt returns an empty string.
 */
using System.Security.Cryptography;

namespace ObsaDex.Jing.Engine
{
    public class StringCryptor
    {
        const string _pp = "PASSPHRASE_PLACEHOLDER";
        readonly byte[] _saltBytes;
        readonly byte[] _initVectorBytes;  // Must be 16 bytes; Must use the same IV to decrypt
        public StringCryptor()
        {
        }

        public byte[] Encrypt( string clearText )
        {
            return null;
        }

        public string Decrypt( byte[] cipherData )
        {
            return string.Empty;
        }

        protected virtual SymmetricAlgorithm CreateSymmetricKey()
        {
            return null;
        }
    }
}
