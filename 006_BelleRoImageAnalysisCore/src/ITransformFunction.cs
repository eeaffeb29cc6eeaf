/*
 * Declares a pluggable image transform that has a UniqueId and Version, is initialized with the
 * catalog and an exception reporter, and runs with parameters, reading an IDataSource and writing
 * an IDataSink.
 */
#region Using Directives

using BelleRo.Utilities.BaseTypes;

#endregion

namespace BelleRo.ImageAnalysis.Core
{
    public interface ITransformFunction
    {
       #region ITransformFunction methods

        string UniqueId { get; }
        int Version { get; }

        void Initialize(ITransformCatalog transformCatalog, IExceptionReporter exceptionReporter);

        TransformBaseProperties Properties { get; }
        TransformParameters CreateDefaultParameterList();

        void Run(TransformParameters parameters, IDataSource sourceData, IDataSink resultData);

        bool IsLicensed { get; }

        #endregion
    }
}
