using System;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Key for grouping plots by fit. Equality ignores other's FitModel, and hashing uses only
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
            // When this key's FitModel is not NoFit, any other key counts as equal; only NoFit
            // keys compare FitID, ignoring case.
            return FitModel != DocumentModelWrapper.FitModel.NoFit ? true : 
                String.Equals(FitID, other.FitID, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (int)FitModel;
        }

        #endregion
    }
}
