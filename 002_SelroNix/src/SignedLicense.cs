/*
 * Extends Base with an additional-info value and RSA signature checking. VerifyLicense removes the
 * signature value from a copy of the license XML. It then passes the remaining XML text and the
 * extracted signature to VerifySignature.
 */
using System;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using SelroNix.Licensing;
using Strings;

public class SignedLicense : Base
{
    private string _additionalInfo;

    public string AdditionalInfo
    {
        get { return _additionalInfo; }
        set { _additionalInfo = value; }
    }

    public SignedLicense(): base(){}

    public SignedLicense(XmlDocument licenseDoc)
    {
        this.baseCrtr(licenseDoc.InnerXml);
    }

    public SignedLicense(string licenseXml)
    {
        this.baseCrtr(licenseXml);
    }
    public SignedLicense(string email, string product, string type, Version version, string ext) : base()
    {
        // Swaps in a template that takes ext as its fifth format argument, {4}.
        baseLicenseTemplate = StringTable.ExtendedLicenseTemplate();
        this.baseCrtr(string.Format(baseLicenseTemplate, type, product, version.ToString(), email, ext));
    }

    protected override void baseCrtr(string licenseXml)
    {
        // The base parse must run first so that _licenseXmlDocument exists; if the info node is
        // missing, the next line throws NullReferenceException.
        base.baseCrtr(licenseXml);
        string info = _licenseXmlDocument.SelectSingleNode(StringTable.AdditionalInfoXPath()).InnerText;
        this.AdditionalInfo = info;
    }

    public bool VerifyLicense()
    {
        bool verified = false;

        string signature = StringTable.EmptyValue();
        XmlDocument doc = new XmlDocument();
        try
        {
            // Works on a clone so that removing the signature node leaves the license document
            // untouched. Any exception in this block is swallowed, and verification runs on
            // whatever doc and signature hold at that point.
            doc = (XmlDocument)this._licenseXmlDocument.Clone();
            XmlNode n = doc.SelectSingleNode(StringTable.SignatureContainerXPath());
            XmlNode s = n.SelectSingleNode(StringTable.SignatureValueXPath());
            signature = s.InnerText;
            n.RemoveChild(s);
        }
        catch (Exception)
        {
        }
        verified = VerifySignature(doc.InnerXml, signature);


        return verified;
    }



    protected static bool VerifySignature(string doc, string sig)
    {
        bool result = false;

        try
        {
            byte[] signature = Convert.FromBase64String(sig);
            string publicKey = StringTable.PublicKeyXml();

            using (RSACryptoServiceProvider rsaCSP = new RSACryptoServiceProvider())
            {
                using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
                {
                    rsaCSP.FromXmlString(publicKey);
                    // Hashes the UTF-16 bytes of the XML text with SHA-1, so the signer must have
                    // signed exactly this string; any change in whitespace or node order fails
                    // verification.
                    result = rsaCSP.VerifyData(Encoding.Unicode.GetBytes(doc), sha1, signature);

                }
            }
        }
        catch (Exception)
        {
            // Invalid Base64, an unreadable key or any other error yields false.
            result = false;
        }
        return result;
    }

}
