using System.IO;
using System.Security.Cryptography;
using System.Xml;

namespace TorleLin.Helper.Security
{
    /// <summary>
    /// Saves and loads XML documents encrypted with AES. The key is given by whoever creates the
    /// encrypter; each file starts with its own random IV.
    /// </summary>
    public sealed class XmlEncrypter
    {
        private byte[] _key;

        /// <param name="key">The AES key: 16, 24 or 32 bytes.</param>
        public XmlEncrypter(byte[] key)
        {
            _key = key;
        }

        public XmlDocument LoadEncryptedXML(string path)
        {
            using (Aes aes = Aes.Create())
            using (FileStream file = File.OpenRead(path))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                file.Read(iv, 0, iv.Length);

                using (CryptoStream stream = new CryptoStream(file, aes.CreateDecryptor(_key, iv), CryptoStreamMode.Read))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(stream);
                    return document;
                }
            }
        }

        public void SaveEncryptedXML(XmlDocument document, string path)
        {
            using (Aes aes = Aes.Create())
            using (FileStream file = File.Create(path))
            {
                aes.Key = _key;
                file.Write(aes.IV, 0, aes.IV.Length);

                using (CryptoStream stream = new CryptoStream(file, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    document.Save(stream);
                }
            }
        }
    }
}
