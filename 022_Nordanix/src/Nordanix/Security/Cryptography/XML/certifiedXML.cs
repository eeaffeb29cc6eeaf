/*
 * Stamps an XML file with an MD5 digest of its own content and later checks that stamp. Certify
 * removes the first Certificate element, hashes the document as XmlDocument re-serializes it, then
 * appends the 32-character hex digest as a new Certificate element under the root and saves the
 * file. CheckCerificate reads the stored digest, removes the element the same way, rehashes and
 * compares. FileHash reuses the hashing and hex helpers on a file's raw bytes.
 */
using System;
using System.IO;
using System.Security;
using System.Xml;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;

namespace Nordanix.Security.Cryptography.XML
{
    public class CertifiedXML
    {
        public static bool CheckCerificate(String file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            MemoryStream str = new MemoryStream();
            doc.Save(str);
            // The stored digest must be read before the element is removed, because the removal
            // changes the serialization that is hashed next.
            Byte[] hash0 = ReadCertificate(str);
            XmlNode Node = doc.SelectSingleNode("//Certificate[1]");
            if (Node != null)
                Node.ParentNode.RemoveChild(Node);
            // Truncating reuses the buffer for the serialization without the Certificate element,
            // the same form Certify hashed.
            str.SetLength(0);
            doc.Save(str);

            Byte[] hash1 = CalculateCertificate(str);
            if (!AreHashSame(hash0,hash1))
                return false;
            return true;
        }

        public static void Certify(String file)
        {
            XmlDocument doc = new XmlDocument();
            
            doc.Load(file);

            MemoryStream str = new MemoryStream();
            doc.Save(str);
            ReadCertificate(str);
            XmlNode Node = doc.SelectSingleNode("//Certificate[1]");
            if (Node != null)
                Node.ParentNode.RemoveChild(Node);
            str.SetLength(0);
            doc.Save(str);

            Byte[] hash0 = CalculateCertificate(str);
            Node = doc.DocumentElement;
            XmlElement el = doc.CreateElement("Certificate");

            el.InnerText = ConvertHash2Hex(hash0);
            Node.AppendChild(el);
            doc.Save(file);
        }

        private static Boolean AreHashSame(IList<byte> h1, IList<byte> h2)
        {
            if (h1.Count != h2.Count)
                return false;
            for (int i=0;i<h1.Count; i++)
                if (h1[i]!=h2[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Scans from the stream start for the first node named Certificate and decodes up to 16
        /// bytes of its hex text; the 16-byte buffer is returned whether or not the element was
        /// found or reading threw.
        /// </summary>
        private static Byte[] ReadCertificate(Stream str)
        {
            str.Position = 0;
            XmlTextReader reader = new XmlTextReader(str);
            reader.XmlResolver = null;
            int l = 0;
            Byte[] hash = new Byte[16];
            try
            {
                while (reader.Read())
                {
                    if (reader.Name == "Certificate")
                    {
                        l = reader.ReadBinHex(hash, 0, 16);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                String s = e.ToString();
            }
            return hash;
        }

        /// <summary>
        /// Two uppercase hex digits per byte, so a byte of 10 becomes "0A" and a 16-byte digest 32
        /// characters.
        /// </summary>
        internal static String ConvertHash2Hex(Byte[] hash)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
                sb.AppendFormat("{0:X2}", hash[i]);
            return sb.ToString();
        }

        /// <summary>
        /// Rewinds first so the whole stream is hashed even right after being written.
        /// </summary>
        internal static Byte[] CalculateCertificate(Stream str)
        {
            str.Position = 0;
            MD5 md5 = new MD5CryptoServiceProvider();
            Byte[] hash = md5.ComputeHash(str);
            return hash;
        }
    }

    public class FileHash
    {
        public static String CreateHash(String fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                return CertifiedXML.ConvertHash2Hex(CertifiedXML.CalculateCertificate(fs));
            }
        }
    }
}
