/*
 * Holds a service account's configuration as settable properties for XML serialization.
 * CheckForErrors validates those properties, and LoadCertificate opens the key file as an X509
 * certificate. PrivateKeyPassword must be set before either LoadCertificate overload runs, since
 * it is used to open the file. Certificate stays null until a load succeeds.
 */
using System;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Reflection;

namespace SelroNix.GoogleApps.GMailBackup.MainLogic.Configurations
{
    [Serializable, Obfuscation]
    public sealed class ServiceAccount : IErrorReporter
    {
        public string ClientId { get; set; }
        public string EmailAddress { get; set; }
        public string PublicKeyFingerprints { get; set; }
        public string PrivateKeyPassword { get; set; }
        public string PrivateKeyFile { get; set; }

        /// <summary>
        /// Kept out of XML, so after deserialization the certificate has to be rebuilt through
        /// LoadCertificate().
        /// </summary>
        [XmlIgnore]
        private X509Certificate2 m_certificate;

        [XmlIgnore]
        public X509Certificate2 Certificate { get { return m_certificate; } }

        /// <summary>
        /// The path is recorded only after the certificate opens, so a failed load leaves
        /// PrivateKeyFile unchanged. The Exportable flag allows the private key to be exported from
        /// the loaded certificate.
        /// </summary>
        public void LoadCertificate(string p_fileName)
        {
            m_certificate = new X509Certificate2(p_fileName, PrivateKeyPassword, X509KeyStorageFlags.Exportable);
            PrivateKeyFile = p_fileName;
        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, so an empty list means all
        /// checks passed. The file-existence test runs only when a path is set.
        /// </summary>
        public IList<String> CheckForErrors()
        {
            var __errorsList = new List<String>();

            if (string.IsNullOrEmpty(ClientId))
            {
                __errorsList.Add("ServiceAccount.ClientId can't be empty");
            }

            if (string.IsNullOrEmpty(EmailAddress))
            {
                __errorsList.Add("ServiceAccount.EmailAddress can't be empty");
            }

            if (string.IsNullOrEmpty(PublicKeyFingerprints))
            {
                __errorsList.Add("ServiceAccount.PublicKeyFingerprints can't be empty");
            }

            if (string.IsNullOrEmpty(PrivateKeyPassword))
            {
                __errorsList.Add("ServiceAccount.PrivateKeyPassword can't be empty");
            }

            if (string.IsNullOrEmpty(PrivateKeyFile))
            {
                __errorsList.Add("ServiceAccount.PrivateKeyFile can't be empty");
            }
            else
                if (!File.Exists(PrivateKeyFile))
                {
                    __errorsList.Add("ServiceAccount.PrivateKeyFile must point to existing file");
                }

            return __errorsList;
        }

        /// <summary>
        /// Reloads from the stored path, so it fails when that path cannot be opened with the
        /// current password.
        /// </summary>
        public void LoadCertificate()
        {
            LoadCertificate(this.PrivateKeyFile);
        }
    }
}
