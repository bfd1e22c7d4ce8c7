/*
 * Handles the client side of licensing and feedback. FeedbackReporter sends a message through the
 * Feedback SOAP proxy. FreewareLicense gets license XML from the Licensing SOAP proxy or from a
 * file, then parses it through the SignedLicense and Base constructors. Each service call points
 * its proxy at ServiceEndpoint.ServiceBaseUrl plus a StringTable path when that base is set, and
 * otherwise keeps the proxy's configured URL. Parsing does not check the signature.
 */
using System;
using System.Xml;
using System.IO;
using Strings;

public class FeedbackReporter
{

    /// <summary>
    /// Encodes the text's UTF-8 bytes as Base64, e.g. "hi" becomes "aGk=".
    /// </summary>
    protected static string ToBase64(string plainText)
    {
        var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(plainTextBytes);
    }

    public static void SubmitFeedback(string email, string product, Version version, string message, string log, out int errcode, out string errmsg)
    {
        errcode = -1;
        errmsg = StringTable.EmptyValue();
        SelroNix.Licensing.com.privalix1.Feedback fb = new SelroNix.Licensing.com.privalix1.Feedback();
        if (!String.IsNullOrEmpty(ServiceEndpoint.ServiceBaseUrl))
            fb.Url = ServiceEndpoint.ServiceBaseUrl.TrimEnd(new char[] { '/' }) + StringTable.FeedbackServicePath();
        // A null version throws NullReferenceException here, and SOAP or network failures
        // propagate as exceptions from this synchronous call.
        fb.SendFeedback(email, product, version.ToString(), message, log);
    }
}

public class FreewareLicense : SignedLicense
{
    public FreewareLicense() : base() { }

    /// <summary>
    /// baseCrtr is virtual, so this runs SignedLicense's override, which also reads the
    /// additional-info node.
    /// </summary>
    public FreewareLicense(string licenseXml)
    {
        this.baseCrtr(licenseXml);
    }

    public FreewareLicense(XmlDocument licenseDoc)
    {
        this.baseCrtr(licenseDoc.InnerXml);
    }

    public FreewareLicense(string email, string product, Version version, string ext)
        : base(email, product, StringTable.FreewareType(), version, ext)
    {
    }

    #region Activation API
    #region Activation Method: RequestFreewareLicense
    /// <summary>
    /// Requests a freeware license for the specified email, product and version. 
    /// </summary>
    /// <param name="email">Email to create the license for.</param>
    /// <param name="product">Name of the product.</param>
    /// <param name="version">Version of the product.</param>
    /// <param name="errcode">Error code of execution.</param>
    /// <param name="errmsg">Error message string</param>
    /// <returns>The freeware license returned by the service.</returns>
    public static FreewareLicense RequestLicense(string email, string product, Version version, out int errcode, out string errmsg)
    {
        errcode = -1;
        errmsg = StringTable.EmptyValue();
        SelroNix.Licensing.com.privalix.Licensing service = new SelroNix.Licensing.com.privalix.Licensing();
        if (!String.IsNullOrEmpty(ServiceEndpoint.ServiceBaseUrl))
            service.Url = ServiceEndpoint.ServiceBaseUrl.TrimEnd(new char[] { '/' }) + StringTable.LicensingServicePath();
        var result = service.RequestFreewareLicense(email, product, version.ToString());
        return new FreewareLicense(result);
    }

    public static bool TryLoadLicense(string licenseFilePath, out FreewareLicense license)
    {
        license = null;
        if (!File.Exists(licenseFilePath))
            return false;
        try
        {
            XmlDocument d = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file
            // references.
            d.XmlResolver = null;
            d.Load(licenseFilePath);
            license = new FreewareLicense(d);
        }
        catch
        {
            // Malformed XML, missing license nodes or a bad version string all end here, returning
            // false with license still null.
            return false;
        }
        return true;
    }
    #endregion
    #endregion
}
