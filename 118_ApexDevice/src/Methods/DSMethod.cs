using System;
using System.Data;

namespace Apex.Device.Methods
{
    /// <summary>
    /// Typed data set of the stored methods; MethodSQLQuerys merges its (empty) schema into the
    /// query set.
    /// </summary>
    [Serializable]
    public class DSMethod : DataSet
    {
        public DSMethod()
        {
            DataSetName = "DSMethod";
        }
    }
}
