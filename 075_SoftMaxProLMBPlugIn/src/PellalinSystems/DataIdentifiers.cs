/*
 * Supplies the fixed folder-name prefixes for result sets and image sets through the
 * IDataIdentifiers contract; both getters return constants, so every instance yields the same two
 * strings.
 */
using System.Diagnostics.CodeAnalysis;


namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    [ExcludeFromCodeCoverage]
    internal class DataIdentifiers : IDataIdentifiers
    {
        private const string c_resultSetPrefix = "RESULTS";
        private const string c_imageSetPrefix = "IMAGES";

        public string ResultSetFolderPrefix
        {
            get { return c_resultSetPrefix; }
        }

        public string ImageSetFolderPrefix
        {
            get { return c_imageSetPrefix; }
        }
    }
}
