using System.Collections.Generic;

namespace DocumentModelWrapper
{
    public partial class DocumentManager
    {
        /// <summary>
        /// Deletes the native document of the given name.
        /// </summary>
        public unsafe void DeleteDocument(string documentName)
        {
            Module1.DeleteManagedDocument(mDocumentManager, documentName);
        }

        /// <summary>
        /// Registers further named values that every well can hold besides its measurements.
        /// </summary>
        public static void AddNumericalWellAttributes(List<string> attributeNames)
        {
            foreach (string attributeName in attributeNames)
                Module1.AddNumericalWellAttribute(attributeName);
        }
    }
}
