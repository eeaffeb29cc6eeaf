/*
 * Builds a list of document types from file-dialog filter strings and tells whether a type's
 * extension marks it as a GxP variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRARIX.LoadSaveDatabaseControl.Definitions
{
    public class DocumentTypes : List<DocumentType>
    {
        internal DocumentTypes AddType(string filterString)
        {
            if (string.IsNullOrEmpty(filterString))
                return this;

            // Splits on "(" and "|": "Data File (*.abc)|*.abc" gives "Data File ", "*.abc)" and
            // "*.abc", so the name is the first part trimmed and the extension the third without
            // "*.". Fewer than three parts makes the index throw.
            var splitString = filterString.Split('(', '|');
            Add(new DocumentType { DocumentTypeName = splitString[0].TrimEnd(' '), TypeExtension = splitString[2].Replace("*.", "").Trim(' ') });

            return this;
        }

        internal DocumentTypes AddType(string[] filterstrings)
        {
            foreach (var filterstring in filterstrings)
            {
                AddType(filterstring);
            }

            return this;
        }
    }

    public class DocumentType
    {
        public string DocumentTypeName { get; set; }
        public string TypeExtension { get; set; }
        public bool IsGxPExtension
        {
            get { return IsDocumentNameGxP(TypeExtension); }
        }

        public bool IsDocumentNameGxP(string documentName)
        {
            // An extension with an "x" in either case counts as GxP. GetNonGxPExtension removes
            // only lowercase "x", e.g. "abcx" becomes "abc".
            return !string.IsNullOrEmpty(documentName) && documentName.ToLowerInvariant().Contains("x");
        }

        public string GetNonGxPExtension()
        {
            if (!IsGxPExtension)
                return TypeExtension;
            else
                return TypeExtension.Replace("x", "");
        }
    }
}
