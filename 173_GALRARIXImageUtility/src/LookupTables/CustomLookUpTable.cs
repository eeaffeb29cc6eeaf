/*
 * Holds one lookup table read from a file: its name, description, source path and colors, all
 * fixed at creation through Generate because the constructor is private. GetColorList returns the
 * very list passed in, so changes made to it through either reference show in the table.
 */
using System.Collections.Generic;

namespace GALRARIX.ImageUtility.LookupTables
{
    internal class CustomLookUpTable : ILookupTable
    {
        private string _name;
        private string _description;
        private IList<IRgbColor> _colors;
        private string _fileLocation;

        /// <summary>
        /// The only way to build an instance. The arguments are stored unchecked, so nulls pass
        /// through.
        /// </summary>
        public static ILookupTable Generate(IList<IRgbColor> colors, string name, string description, string fileLocation)
        {
            return new CustomLookUpTable {_name = name, _description = description, _colors = colors, _fileLocation = fileLocation};
        }

        private CustomLookUpTable()
        {
        }

        public string Name
        {
            get { return _name; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string FileLocation
        {
            get { return _fileLocation; }
        }
        
        public IList<IRgbColor> GetColorList()
        {
            return _colors;
        }
    }
}
