namespace AdministrationTool.Configuration
{
    using System.Text;
    using System.Xml.Serialization;
    using SolneDor.Base;
    using SolneDor.Base.Configuration;
    using SolneDor.Base.Cryptography;

    /// <summary>
    /// Loads the network password from conf\NetworkPassword.xml when constructed and stores it
    /// back. A missing or unreadable file gives an empty password.
    /// </summary>
    public class NetworkPasswordProvider
    {
        private readonly ConfigurationUtils<NetworkPassword> _utils = new ConfigurationUtils<NetworkPassword>
        {
            ShortFormat = false,
            FileName = FileUtils.CombinePath(EnvironmentUtils.GetConfigurationDirectory(), "NetworkPassword.xml")
        };

        public NetworkPasswordProvider()
        {
            this.NetworkPassword = this._utils.LoadFromFile() ?? new NetworkPassword();
        }

        public NetworkPassword NetworkPassword { get; }

        public bool Store()
        {
            return this._utils.StoreToFile(this.NetworkPassword);
        }
    }

    /// <summary>
    /// Only EncryptedPassword is serialized: the hex text of the AES ciphertext, as UserCredentials
    /// keeps the NAS password.
    /// </summary>
    public class NetworkPassword
    {
        [XmlIgnore]
        public string Password { get; set; } = string.Empty;

        public string EncryptedPassword
        {
            get
            {
                byte[] cryptedData = new AesEncryption(AesGeneralPurposeKey.AESKeyBytes).Encrypt(Encoding.UTF8.GetBytes(this.Password ?? string.Empty));
                return StringUtils.ByteArrayToStringHex(cryptedData);
            }
            set
            {
                byte[] binaryData = StringUtils.StringToByteArrayHex(value);
                this.Password = Encoding.UTF8.GetString(new AesDecryption(AesGeneralPurposeKey.AESKeyBytes).DecryptWithPrependedIv(binaryData));
            }
        }
    }
}
