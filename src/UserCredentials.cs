/*
 * Holds a user name and a password and persists them through ConfigurationUtils to
 * conf\NASUserCredentials.xml in the installation directory. Only the encrypted form, a hex string
 * in Password, is serialized. NASPassPlain converts between that hex string and plain text with
 * AES on every get and set.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using SolneDor.Base;
using SolneDor.Base.Configuration;
using SolneDor.Base.Cryptography;

namespace AdministrationTool
{
    public class UserCredentials
    {
        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof (UserCredentials));
        private static readonly ConfigurationUtils<UserCredentials> Utils;

        public string User { get; set; }

        [XmlIgnore]
        public string NASPassPlain
        {
            // Reverses the setter: the hex text becomes bytes, which are decrypted with AES
            // expecting the IV in front of the ciphertext. Any exception, such as a non-hex
            // Password, is logged and yields an empty string, which a caller cannot tell apart
            // from an empty password.
            get
            {
                try
                {
                    byte[] binaryData = StringUtils.StringToByteArrayHex(Password);
                    byte[] decryptedData = new AesDecryption(AesGeneralPurposeKey.AESKeyBytes).DecryptWithPrependedIv(binaryData);
                    return Encoding.UTF8.GetString(decryptedData);
                }
                catch (Exception)
                {
                    Log.Error("NASPassPlain", "Can't decrypt password in " + Utils.FileName + ".");
                    return string.Empty;
                }
            }
            set
            {
                // On failure Password keeps its previous value and only an error is logged.
                try
                {
                    byte[] binaryData = Encoding.UTF8.GetBytes(value);
                    byte[] cryptedData = new AesEncryption(AesGeneralPurposeKey.AESKeyBytes).Encrypt(binaryData);
                    Password = StringUtils.ByteArrayToStringHex(cryptedData);
                }
                catch (Exception)
                {
                    Log.Error("NASPassPlain", "Can't encrypt password.");
                }
            }
        }

        public string Password { get; set; }

        public UserCredentials()
        {
            User = "";
            // Goes through the setter, so even a new instance gets its Password from encrypting an
            // empty string.
            NASPassPlain = "";
        }

        /// <summary>
        /// Field initializers, including Conf at the end of the class, run before this body, so
        /// Utils is still null while Conf is built. The constructor uses only the setter, which
        /// does not touch Utils.
        /// </summary>
        static UserCredentials() 
        {
            Utils = new ConfigurationUtils<UserCredentials>
            {
                ShortFormat = false
            };
            string installDir = EnvironmentUtils.GetInstallationDirectory();
            if (String.IsNullOrEmpty(installDir))
                installDir = EnvironmentUtils.GetInstallationDirectory();
            FileInfo file = new FileInfo(Path.Combine(installDir, @"conf\NASUserCredentials.xml"));
            Utils.FileName = file.FullName;
        }

        public static UserCredentials Load()
        {
            return Utils.LoadFromFile();
        }

        public bool Store()
        {
            return Utils.StoreToFile(this);
        }

        public static UserCredentials Conf = new UserCredentials();
    }
}
