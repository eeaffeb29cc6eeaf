using System;

namespace Gimli.JsonObjects.Utils
{
    public static class DataSetHelper
    {
        /// <summary>
        /// Data root that stored files are looked up under; it ends with a path separator.
        /// </summary>
        public static string RootPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
