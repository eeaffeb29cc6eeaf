/*
 * Event argument that carries one IExposureResults to EventResults subscribers. The private
 * constructor leaves Generate as the only way to build one.
 */
#region Usings
using System;
#endregion
namespace SoftMaxPro.LMBPlugIn.PellalinSystems.AutoExposure
{
    internal class ExposureResultsArgs : EventArgs
    {
        private IExposureResults _exposureResults;
        internal static ExposureResultsArgs Generate(IExposureResults exposureResults)
        {
            return new ExposureResultsArgs()
            {
                _exposureResults = exposureResults
            };
        }

        private ExposureResultsArgs()
        {
        }

        public IExposureResults ExposureResults
        {
            get { return _exposureResults; }
        }
    }
}
