/*
 * Holds a license as an XmlDocument and exposes its email, type, product and version as
 * properties, which are read once when baseCrtr parses the XML. After that the properties and the
 * document are independent: setting a property leaves the XML unchanged, and ClearEmail edits only
 * the XML.
 */
using System;
using System.Xml;

namespace SelroNix.Licensing
{
    [System.Reflection.Obfuscation]
    public class Base
    {
        protected XmlDocument _licenseXmlDocument;
        /// <summary>
        /// Placeholders are {0} type, {1} product, {2} version and {3} email. Values go in without
        /// XML escaping, so a "&lt;" or "&amp;" in any of them makes LoadXml throw.
        /// </summary>
        protected string baseLicenseTemplate = "<license><email>{3}</email><type>{0}</type><product>{1}</product><version>{2}</version></license>";

        /// <summary>
        /// Leaves the document null, so LicenseDocument returns null and ClearEmail or Save throw
        /// until baseCrtr runs.
        /// </summary>
        public Base() { }

        public Base(string email, string product, string type, Version version)
        {
            baseCrtr(string.Format(baseLicenseTemplate, type, product, version.ToString(), email));
        }

        public Base(XmlDocument licenseDoc)
        {
            baseCrtr(licenseDoc.InnerXml);
        }

        public Base(string licenseXml)
        {
            baseCrtr(licenseXml);
        }

        protected virtual void baseCrtr(string licenseXml)
        {
            _licenseXmlDocument = new XmlDocument();
            _licenseXmlDocument.XmlResolver = null;
            _licenseXmlDocument.LoadXml(licenseXml);

            // If a node is missing, SelectSingleNode returns null and reading InnerText throws
            // NullReferenceException.
            string product = _licenseXmlDocument.SelectSingleNode("license/product").InnerText;
            string type = _licenseXmlDocument.SelectSingleNode("license/type").InnerText;
            string email = _licenseXmlDocument.SelectSingleNode("license/email").InnerText;
            // Version needs two to four numeric parts: "1.2" parses, but "1" throws
            // ArgumentException.
            Version version = new Version(_licenseXmlDocument.SelectSingleNode("license/version").InnerText);

            this.Product = product;
            this.Type = type;
            this.ProductVersion = version;
            this.Email = email;
        }

        public XmlDocument LicenseDocument
        {
            get { return _licenseXmlDocument; }
        }

        public string Email
        {
            get;
            set;
        }

        public string Type
        {
            get;
            set;
        }

        public string Product
        {
            get;
            set;
        }

        public Version ProductVersion
        {
            get;
            set;
        }

        public void ClearEmail()
        {
            _licenseXmlDocument.SelectSingleNode("license/email").InnerText = string.Empty;
        }

        public override string ToString()
        {
            return this.ToString(true);
        }

        public virtual void Save(string pathToSave)
        {
            _licenseXmlDocument.Save(pathToSave);
        }

        protected string ToString(bool encrypt)
        {
            return _licenseXmlDocument.OuterXml;
        }
    }
}
