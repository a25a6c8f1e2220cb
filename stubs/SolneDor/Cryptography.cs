// Stand-in for the maker's cryptography library (SolneDor.Base.Cryptography): AES-CBC with a random
// IV written in front of the cipher text.
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SolneDor.Base.Cryptography
{
    public static class AesGeneralPurposeKey
    {
        /// <summary>
        /// The stand-in's own fixed 32-byte key.
        /// </summary>
        public static readonly byte[] AESKeyBytes = Encoding.ASCII.GetBytes("stand-in key for the admin tool!");
    }

    public class AesEncryption
    {
        private readonly byte[] _key;

        public AesEncryption(byte[] key)
        {
            this._key = key;
        }

        public byte[] Encrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(this._key, aes.IV))
            {
                return aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
            }
        }
    }

    public class AesDecryption
    {
        private readonly byte[] _key;

        public AesDecryption(byte[] key)
        {
            this._key = key;
        }

        public byte[] DecryptWithPrependedIv(byte[] data)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(this._key, data.Take(16).ToArray()))
            {
                return decryptor.TransformFinalBlock(data, 16, data.Length - 16);
            }
        }
    }
}
