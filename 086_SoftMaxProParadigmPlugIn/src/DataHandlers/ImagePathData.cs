/*
 * Holds one path string supplied at construction and exposes it read-only as image path data.
 */
using SoftMaxPro.ReaderInterface.ReadDataTypes;

namespace SoftMaxPro.ParadigmPlugIn.DataHandlers
{
    internal class ImagePathData : IImagePathData
    {
        private readonly string _path;

        internal ImagePathData(string path)
        {
            _path = path;
        }

        public string DataPath
        {
            get { return _path; }
        }
    }
}
