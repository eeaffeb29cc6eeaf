using System;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Key for grouping plots by fit. Equality compares FitModel and FitID, and hashing uses only
    /// FitModel, so keys with different FitIDs share a hash bucket.
    /// </summary>
    public class GraphPlotGroupByKey : IEquatable<GraphPlotGroupByKey>
    {
        public DocumentModelWrapper.FitModel FitModel
        {
            get;
            private set;
        }

        public string FitID
        {
            get;
            private set;
        }

        public GraphPlotGroupByKey(DocumentModelWrapper.FitModel fitModel, string fitID)
        {
            FitModel = fitModel;
            FitID = fitID;
        }

        #region IEquatable implementation

        public bool Equals(GraphPlotGroupByKey other)
        {
            // Keys are equal when their FitModels match and their FitIDs match, ignoring case.
            return FitModel == other.FitModel &&
                String.Equals(FitID, other.FitID, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (int)FitModel;
        }

        #endregion
    }
}
