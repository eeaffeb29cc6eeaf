/*
 * Stores a string parameter's value in XML as Base64-encoded GZip data. ToXml passes the
 * invariant-culture text through SerializeTransform, and ParseParameterValueFromXml passes the
 * element text through DeserializeTransform before assigning it. Null and empty values both map to
 * an empty string in each direction, so a stored null reads back as an empty string.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace BelleRo.Utilities.Parameters
{
    public class NoUiCompressedStringParameter : NoUiValueParameter<string>
    {
        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static NoUiCompressedStringParameter Create(
            ParameterSuite container,
            string id,
            string defaultValue)
        {
            // Unlike the default NoUiValueParameter Create, these facets include Visible; no
            // limiter or change action is attached.
            return new NoUiCompressedStringParameter(
                container, 
                id, 
                string.Empty, 
                string.Empty, 
                Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable,
                defaultValue,
                null, 
                null); 
        } // Create

        /// <summary>
        /// Private, so Create is the only way to build one; the base constructor also disallows
        /// dependencies.
        /// </summary>
        private NoUiCompressedStringParameter(
            ParameterSuite container, 
            string id, 
            string displayName, 
            string description, 
            Facets facets, 
            string defaultValue, 
            IParameterLimit limiter, 
            Action<ValueParameter<string>> setValueAction)
			: base(
				container,
				id, 
				displayName, 
				description, 
				facets, 
				defaultValue, 
                limiter, 
                setValueAction)
        {}

        protected override string SerializeTransform(string value)
        {
            return _CompressString(value);
        }

        protected override string DeserializeTransform(string value)
        {
            return _DecompressString(value);
        }

        private string _CompressString(string valueNeedsToBeCompressed)
        {
            // Skipping compression here keeps an empty value as an empty XML element rather than
            // the Base64 of a GZip header.
            if (string.IsNullOrEmpty(valueNeedsToBeCompressed))
            {
                return string.Empty;
            }

            // The text is written as UTF-8 with its byte order mark, so every character survives and
            // the reader detects the encoding on any machine.
            byte[] data = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(valueNeedsToBeCompressed)).ToArray();
            MemoryStream memoryStream = new MemoryStream();
            // leaveOpen is true so the MemoryStream outlives the GZipStream; disposing the
            // GZipStream writes the final compressed block, which is why ToArray runs only after
            // the using block ends.
            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gzipStream.Write(data, 0, data.Length);
            }

            return Convert.ToBase64String(memoryStream.ToArray());
        }

        private string _DecompressString(string compressedBase64Value)
        {
            if (string.IsNullOrEmpty(compressedBase64Value))
            {
                return string.Empty;
            }
            // Text that is not valid Base64 throws FormatException here, which
            // ParseParameterValueFromXml reports and wraps in a FileFormatException.
            byte[] gZipBuffer = Convert.FromBase64String(compressedBase64Value);
            using (MemoryStream memoryStream = new MemoryStream(gZipBuffer))
            {
                using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    // A byte order mark selects UTF-8; text stored without one is read with
                    // Encoding.Default, as older files were written.
                    using (StreamReader reader = new StreamReader(gZipStream, Encoding.Default))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
