/*
 * Stores registered errors as lists that keep one entry per component ID and code, and reads and
 * writes the .errxml format: an Errors root holding Error elements. Loading can fill either a
 * single ErrorList or the ErrorDictionary. In both cases an entry already present wins over a
 * later duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    class ErrorList : List<ComponentErrorRegistration>
    {
        public ErrorList()
        {
            Clear();
        }

        public override string ToString()
        {
            return Name;
        }

        public String Name { get; set; }

        /// <summary>
        /// Looks up an entry by the error's component ID and error ID; gives null when error is
        /// null or nothing matches.
        /// </summary>
        public IRegisteredError FindError(IComponentError error)
        {
            if (error != null)
            {
                return this.FindError(error.ComponentID, error.ErrorID);
            }
            return null;
        }

        /// <summary>
        /// Writes an Errors root with one Error element per entry in list order, replacing any
        /// existing file.
        /// </summary>
        public void Save(String xmlFile)
        { 
            XElement xml =
                new XElement("Errors",
                    from p in this
                    select p.xElement
                    );
            xml.Save(xmlFile, SaveOptions.OmitDuplicateNamespaces);
        }
    }

    static class ErrorListExtensions
    {
        /// <summary>
        /// Component IDs match case-insensitively and codes exactly, e.g. core/-4 finds an entry
        /// stored as Core/-4; the first match in list order is returned.
        /// </summary>
        internal static IRegisteredError FindError(this ErrorList list, String componentName, int errorID)
        {
            if (list is null) return null;
            ComponentErrorRegistration error =
                (from x in list
                 where x.ErrorID == errorID && String.Compare(x.ComponentID, componentName , true) ==0 
                 select x).FirstOrDefault();
            return error;
        }

        /// <summary>
        /// If the error already exists, it will not add it.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        internal static Boolean AddUniqueError(this ErrorList list, ComponentErrorRegistration error)
        {
            // Returns false and leaves the list unchanged when an entry with the same component
            // and code exists.
            IRegisteredError err = list.FindError(error.ComponentID, error.ErrorID);
            if (err != null)
            {
                return false;
            }
            list.Add(error);
            return true;
        }

        /// <summary>
        /// Error description that are not duplicate will be added to the list
        /// </summary>
        /// <param name="list"></param>
        /// <param name="listIn">Error list to add from</param>
        /// <returns></returns>
        internal static Boolean AddUniqueErrors(this ErrorList list, ErrorList listIn)
        {
            // Always returns true; duplicates are silently skipped.
            foreach (ComponentErrorRegistration error in listIn)
            {
                list.AddUniqueError(error);
            }
            return true;
        }

        internal static Boolean LoadUniqueErrorsFromFile(this ErrorList list, String xmlFile)
        {
            var componentErrorLst = GetComponentErrorsFromFile(xmlFile);

            foreach (var component in componentErrorLst)
            {
                list.AddUniqueError(component);
            }
            return true;
        }

        static IEnumerable<ComponentErrorRegistration> GetComponentErrorsFromFile(string xmlFile)
        {
            // DTD processing is ignored and no resolver is set, so external entities and DTDs are
            // not fetched.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            XDocument xml;
            using (var reader = XmlReader.Create(xmlFile, settings))
            {
                xml = XDocument.Load(reader);
            }

            // Every Error element at any depth becomes a registration. The projection is lazy, so
            // malformed elements throw while the caller iterates.
            return xml.Descendants("Error").Select(xElem => new ComponentErrorRegistration(xElem)); 
        }

        /// <summary>
        /// Returns true once every entry has been offered to AddError, which keeps the first text
        /// for each component and code; failures surface as exceptions.
        /// </summary>
        internal static Boolean LoadUniqueErrorsFromFile(this ErrorDictionary dictionary, String xmlFile)
        {
            var componentErrorLst = GetComponentErrorsFromFile(xmlFile);

            foreach (var component in componentErrorLst)
            {
                dictionary.AddError(component);
            }

            return true;
        }
    }
}
