/*
 * Symmetric string encryptor built on System.Security.Cryptography: AES with a key derived from the
 * program's passphrase and salt, and a fresh IV stored in front of each cipher. A cipher that
 * cannot be decrypted raises BadCipherException. The virtual CreateSymmetricKey lets a subclass
 * pick the algorithm.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ObsaDex.Jing.Engine
{
    public class StringCryptor
    {
        const string _passphrase = "PASSPHRASE_PLACEHOLDER";
        readonly byte[] _saltBytes;
        public StringCryptor()
        {
            _saltBytes = Encoding.UTF8.GetBytes( "ObsaDex.Jing.Engine.StringCryptor" );
        }

        public byte[] Encrypt( string clearText )
        {
            using ( SymmetricAlgorithm key = CreateSymmetricKey() )
            {
                byte[] cipher = key.EncryptCbc( Encoding.UTF8.GetBytes( clearText ), key.IV );
                byte[] result = new byte[key.IV.Length + cipher.Length];
                key.IV.CopyTo( result, 0 );
                cipher.CopyTo( result, key.IV.Length );
                return result;
            }
        }

        public string Decrypt( byte[] cipherData )
        {
            using ( SymmetricAlgorithm key = CreateSymmetricKey() )
            {
                int ivLength = key.BlockSize / 8;
                try
                {
                    return Encoding.UTF8.GetString( key.DecryptCbc( cipherData.AsSpan( ivLength ), cipherData.AsSpan( 0, ivLength ) ) );
                }
                catch ( Exception ex ) when ( ex is CryptographicException || ex is ArgumentException )
                {
                    throw new BadCipherException( "The stored cipher cannot be decrypted.", ex );
                }
            }
        }

        protected virtual SymmetricAlgorithm CreateSymmetricKey()
        {
            Aes aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2( _passphrase, _saltBytes, 10000, HashAlgorithmName.SHA256, 32 );
            return aes;
        }
    }
}
