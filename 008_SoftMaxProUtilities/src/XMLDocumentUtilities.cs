using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace SoftMaxPro.Utilities
{
/// <summary>
///     Utility functions to sign or verify xml documents. For now "saved" and "photo" files are supported only.
/// </summary>
public static class XMLDocumentUtilities
{
    #region Inner types
    /// <summary>
    ///     Different verification results. 
    /// </summary>
    public enum VerificationResult
    {
        /// <summary>
        ///     Signature is verified.
        /// </summary>
        Verified,
        
        /// <summary>
        /// Signature is not verified.
        /// </summary>
        NotVerified,

        /// <summary>
        /// Document is Null.
        /// </summary>
        NullDocument,

        /// <summary>
        /// Null key.
        /// </summary>
        NullKey,

        /// <summary>
        /// No signature found.
        /// </summary>
        NoSignature,

        /// <summary>
        /// Multiple signatures found.
        /// </summary>
        MultipleSignatures,

        /// <summary>
        /// Exception.
        /// </summary>
        Exception
    }
    #endregion

    #region Public methods
    /// <summary>
    ///     Signs the document.
    /// </summary>
    public static bool SignDocument(string filePath)
    {
        // Any exception, including a missing embedded certificate, is traced and reported as
        // false.
        try
        {
            XmlDocument xDoc;
            if ((xDoc = CreateDocument(filePath)) == null)
            {
                return false;
            }

            if (SignXml(xDoc) == false)
            {
                return false;
            }

            // The signed document overwrites the source file.
            xDoc.Save(filePath);

            return true;
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.Message);
            return false;
        }
    }

    /// <summary>
    ///     Verifies the document.
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static VerificationResult VerifyDocument(string filePath)
    {
        try
        {
            XmlDocument xDoc;
            if ((xDoc = CreateDocument(filePath)) == null)
            {
                return VerificationResult.NullDocument;
            }

            // A malformed Signature element throws inside VerifyXml and comes back as Exception.
            return VerifyXml(xDoc);
        }
        catch (Exception e)
        {
            Trace.WriteLine(e.Message);
            return VerificationResult.Exception;
        }
    }

    #endregion

    #region Private methods
    /// <summary>
    ///     Create the document.
    /// </summary>
    /// <param name="filePath"> File path.</param>
    /// <returns>Returns the document.</returns>
    private static XmlDocument CreateDocument(string filePath)
    {
        // PreserveWhitespace keeps whitespace exactly as loaded, since the signature digest covers
        // it. With XmlResolver null, external DTDs and entities are not fetched.
        var xDoc = new XmlDocument()
        {
            PreserveWhitespace = true,
            XmlResolver = null
        };
        xDoc.Load(filePath);

        return xDoc;
    }

    /// <summary>
    /// Signs the Data.
    /// </summary>
    /// <param name="xmlDoc"></param>
    /// <returns>Returns the success if Sign Xml is success else returns error.</returns>
    private static bool SignXml(XmlDocument xmlDoc)
    {
        X509Certificate2 certificate = GetEmbeddedCertificate();
        if (certificate == null)
        {
            return false;
        }

        // The private key comes from the embedded PFX and is required for ComputeSignature.
        RSA rsaPrivateKey = certificate.GetRSAPrivateKey();

        // Create a SignedXml object.
        var signedXml = new SignedXml(xmlDoc)
        {
            SigningKey = rsaPrivateKey
        };

        // Create a reference to be signed.
        var reference = new Reference {Uri = ""};

        // Add an enveloped transformation to the reference.
        var env = new XmlDsigEnvelopedSignatureTransform();
        // The empty Uri references the whole document. The enveloped transform leaves the
        // Signature element out of the digest, so appending it afterwards keeps the signature
        // valid.
        reference.AddTransform(env);

        // Add the reference to the SignedXml object.
        signedXml.AddReference(reference);

        // Create a new KeyInfo object.
        var keyInfo = new KeyInfo();

        // Load the certificate into a KeyInfoX509Data object and add certificate to KeyInfo.
        // and add it to the KeyInfo object.
        keyInfo.AddClause(new RSAKeyValue(certificate.GetRSAPublicKey()));
        // KeyInfo carries both the raw RSA public key and the certificate.
        keyInfo.AddClause(new KeyInfoX509Data(certificate));

        // Add the KeyInfo object to the SignedXml object.
        signedXml.KeyInfo = keyInfo;

        // Compute the signature.
        signedXml.ComputeSignature();

        // Get the XML representation of the signature and save it to an XmlElement object.
        XmlElement xmlDigitalSignature = signedXml.GetXml();

        // Append the element to the XML document.
        xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

        // The XML declaration is not part of the canonical form being digested, so removing it
        // after signing does not affect verification.
        if (xmlDoc.FirstChild is XmlDeclaration)
        {
            xmlDoc.RemoveChild(xmlDoc.FirstChild);
        }

        return true;
    }

    /// <summary>
    ///     Gets the certificate form file.
    /// </summary>
    /// <param name="fileName">Name of the file</param>
    /// <param name="password">Password.</param>
    /// <returns></returns>
    public static X509Certificate2 GetCertificateFromFile(string fileName, string password = "")
    {
        // A missing file or an unreadable certificate gives null instead of an exception.
        if (!File.Exists(fileName))
        {
            return null;
        }

        try
        {
            // PFX contains private and public keys. For  public certificates use
            // the certificate constructor without password.
            // Otherwise an 'Internal Error: 0x80090019' exception will show up.
            return fileName.EndsWith(".pfx", StringComparison.InvariantCultureIgnoreCase)
                        ? new X509Certificate2(fileName, password)
                        : new X509Certificate2(fileName);
        }
        catch (CryptographicException e)
        {
            Trace.WriteLine(e.Message);
            return null;
        }
    }

    /// <summary>
    ///     Gets the embedded certificate.
    /// </summary>
    /// <returns>Returns the certificate.</returns>
    private static X509Certificate2 GetEmbeddedCertificate()
    {
        // The resource name must match the assembly's default namespace plus the folder path. A
        // missing resource throws, and the public callers catch it.
        using (Stream file = Assembly.GetExecutingAssembly().GetManifestResourceStream("SoftMaxPro.Utilities.Certificates.DalsaDexSMP_GxPSigCertificate.pfx")) 
        {
            if (file == null)
            {
                throw new CryptographicException("The certificate file is not found");
            }

            // Read the certificate from embedded recourse
            var content = new byte[file.Length];
            file.Read(content, 0, (int)file.Length);
            return new X509Certificate2(content, "<certificate-password>");
        }
    }

    /// <summary>
    /// Verifies xml.
    /// </summary>
    /// <param name="doc">The xml.</param>
    /// <returns>returns digital signature verification status.</returns>
    private static VerificationResult VerifyXml(XmlDocument doc)
    {
        var signedXml = new SignedXml(doc);

        // Find signature node and create SignedXml object.
        XmlNodeList nodes = doc.GetElementsByTagName("Signature");
        // Only unprefixed elements named Signature are counted, in any namespace. Exactly one must
        // be present.
        if (nodes.Count <= 0)
        {
            return VerificationResult.NoSignature;
        }

        if (nodes.Count >= 2)
        {
            return VerificationResult.MultipleSignatures;
        }

        var nodeElement = (XmlElement)nodes[0];
        signedXml.LoadXml(nodeElement);

        AsymmetricAlgorithm key;
        signedXml.CheckSignatureReturningKey(out key);

        // Use Embedded certificate.
        X509Certificate2 certificate = GetEmbeddedCertificate();
        // With verifySignatureOnly true, the signature is checked against the embedded
        // certificate's key and the certificate chain is not validated. The KeyInfo in the
        // document is not used for this result.
        return signedXml.CheckSignature(certificate, true) ? VerificationResult.Verified : VerificationResult.NotVerified;
    }
    #endregion
}
}
