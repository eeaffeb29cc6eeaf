/*
 * Bundles the inputs for a measurement run and exposes them read-only after construction: the
 * dataset, start and end planes, transform function and its parameters, a source segmentation and
 * the measurement sources. Only the segmentation is managed by this class. The constructor calls
 * Hold on it and Dispose(true) calls Release, so each instance balances its own hold exactly once.
 * Callers should dispose the arguments when the run finishes so that the hold is released.
 */
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;
using BelleRo.ImageAnalysis.Core;

namespace BelleRo.NX.Logic
{
    public class RunMeasurementArguments : AutoDisposable
    {
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Dataset")]
        public IDataset Dataset { get; private set; }
        public PlaneLocation StartPlane { get; private set; }
        public PlaneLocation EndPlane { get; private set; }
        public ITransformFunction TransformFunction { get; private set; }
        public TransformParameters TransformInputs { get; private set; }
        public PlaneSegmentation SourceSegmentation { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public StringParameterSuite MeasurementSources { get; private set; }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "dataset")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public RunMeasurementArguments(IDataset dataset, PlaneLocation startPlane, PlaneLocation endPlane, ITransformFunction transformFunction,
            TransformParameters transformInputs, PlaneSegmentation sourceSegmentation, StringParameterSuite measurementSources)
        {
            Dataset = dataset;
            StartPlane = startPlane;
            EndPlane = endPlane;
            TransformFunction = transformFunction;
            TransformInputs = transformInputs;
            SourceSegmentation = sourceSegmentation;
            // A null segmentation is allowed; it is then neither held here nor released on
            // disposal.
            if (sourceSegmentation != null)
            {
                sourceSegmentation.Hold();
            }
            MeasurementSources = measurementSources;
        }

        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        protected override void Dispose(bool isDisposing)
        {
            // Locking on the instance makes concurrent Dispose calls see _alreadyDisposed
            // consistently, so Release runs at most once.
            lock (this)
            {
                if (_alreadyDisposed)
                {
                    return;
                }

                // When isDisposing is false the flag is still set, but Release is skipped.
                if (isDisposing && SourceSegmentation != null)
                {
                    SourceSegmentation.Release();
                }

                _alreadyDisposed = true;
            }
        }

        private bool _alreadyDisposed;
    }
}
