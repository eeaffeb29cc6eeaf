/*
 * Wraps a plate experiment built from image files, so callers can read its first and second
 * datasets and release it when done. Each Generate overload passes the folder, the wavelengths and
 * one or two file-name lists to DatasetUtilities. If building fails, the new wrapper is disposed
 * before the exception is rethrown. Disposing cleans up the experiment through DatasetUtilities
 * and then disposes it, and this happens only once.
 */
using System;
using System.Collections.Generic;
using Pellalin.Analysis.Logic;
using Pellalin.NX.Logic;
using BelleRo.ExperimentManager;
using BelleRo.Utilities;
using SoftMaxPro.LMBPlugIn.Settings;

namespace SoftMaxPro.LMBPlugIn.Utilities
{
    /// <summary>
    /// Generate a "one-well" experiment with one or two datasets from one or two images.
    /// </summary>
    internal class PlateImageExperiment : IPlateImageExperiment, IDisposable
    {
        #region Private fields

        private PlateExperiment _experiment;
        private bool _disposed;

        #endregion

        #region Construction

        internal static IPlateImageExperiment Generate(string folder, double[] wavelenghtList, string[] fileNames)
        {
            var result = new PlateImageExperiment();
            try
            {
                result._experiment = DatasetUtilities.ExperimentFromImages(
                    folder, 1, 1,
                    wavelenghtList, new IList<string>[] { fileNames } );
            }
            catch (Exception )
            {
                // When the build call throws, the field is still null, so this only marks the
                // wrapper disposed before the exception continues.
                result.Dispose();
                throw;
            }
            return result;
        }

        internal static IPlateImageExperiment Generate(string folder, double[] wavelenghtList, string[] fileNames, string[] fileNameSecond)
        {
            var result = new PlateImageExperiment();
            try
            {
                // Same as the single-list overload, but with fileNameSecond supplied as a second
                // image list after fileNames.
                result._experiment = DatasetUtilities.ExperimentFromImages(
                    folder, 1, 1,
                    wavelenghtList, new IList<string>[] { fileNames, fileNameSecond });
            }
            catch (Exception)
            {
                result.Dispose();
                throw;
            }
            return result;
        }

        private PlateImageExperiment()
        {
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Get first dataset from the experiment, or null
        /// </summary>
        public IDataset Dataset
        {
            get 
            { 
                // Returns null when there is no experiment or it has no datasets; the as-cast also
                // gives null if the first dataset is not a WellDataset.
                return (_experiment == null || _experiment.DatasetCount == 0 ) 
                    ? null 
                    : _experiment.GetDatasetByIndex(0) as WellDataset;
            }
        }

        /// <summary>
        /// Get second dataset from the experiment, or null
        /// </summary>
        public IDataset SecondDataset
        {
            get 
            { 
                // Needs at least two datasets; unlike Dataset, the second one is returned without
                // a type cast.
                return (_experiment == null ||_experiment.DatasetCount < 2 ) 
                    ? null 
                    : _experiment.GetDatasetByIndex(1);
            }
        }
        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Implementation of IDisposable::Dispose().
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Takes the field by reference so it can be set to null after cleanup, which makes a later
        /// call do nothing.
        /// </summary>
        private static void _CleanupExperiment(ref PlateExperiment experiment)
        {
            if (experiment != null)
            {
                // The DatasetUtilities cleanup runs before the experiment's own Dispose.
                DatasetUtilities.CleanupExperiment(experiment);
                experiment.Dispose();
                experiment = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless.
            if (_disposed)
                return;
            if (disposing)
            {
                _CleanupExperiment(ref _experiment);
            }
            _disposed = true;
        }
        #endregion
    }
}
