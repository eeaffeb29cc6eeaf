/*
 * Keeps one database connection open for the whole of a single measurement set and routes every
 * write through it. StartMeasurementSet takes a fresh connection from the manager and stores it
 * only after the base class's set-up on it succeeds. StartPlane and the Add methods then pass that
 * stored connection to the matching base-class operations. EndMeasurementSet or Dispose closes and
 * releases it, so those calls belong between a successful StartMeasurementSet and
 * EndMeasurementSet.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Utilities;
using BelleRo.Utilities.BaseTypes;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Measurement
{
    /// <summary>
    /// Inserts data into a database under-the-covers
    /// </summary>
    /// <remarks>
    /// This class is designed to be used for a single measurement set at a time.
    /// </remarks>
    [CLSCompliant(false)]
    public class DataInserter : DataInserterBase
    {
        /// <summary>
        /// Null outside an open measurement set. Only a successful StartMeasurementSet sets it, and
        /// _CloseLocalConnection clears it.
        /// </summary>
        private DbConnection _connection;

        internal DataInserter(DatasetMeasurementManager manager, bool renumberObjectsPerPlane)
            : base(manager, renumberObjectsPerPlane)
        {
        }

        public override long StartMeasurementSet(string uniqueId, string transformDisplayName, string desiredMeasurementName, string description)
        {
            DbConnection newConnection = Manager.GetDbConnection();

            // On an ArgumentException or MeasurementFailureException the error is reported, the
            // new connection is disposed and the original exception is rethrown, so _connection
            // keeps its previous value.
            try
            {
                DoStartMeasurementSet(newConnection, uniqueId, transformDisplayName, desiredMeasurementName, description);
            }
            catch (ArgumentException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.HandledError);
                newConnection.Dispose();
                throw;
            }
            catch (MeasurementFailureException exception)
            {
                ExceptionReporter.Reporter.HandleException(exception, ExceptionStatus.HandledError);
                newConnection.Dispose();
                throw;
            }

            // The connection is stored only after set-up has succeeded on it.
            _connection = newConnection;
            return CurrentMeasurementSetId;
        }

        public void StartPlane(int zStep, int timeStep, int channelStep, int stageStep)
        {
            DoStartPlane(_connection, zStep, timeStep, channelStep, stageStep);
        }

        public override void EndMeasurementSet()
        {
            // The finally block closes the connection even when ending the set throws, so a failed
            // end does not leave it open.
            try
            {
                DoEndMeasurementSet(_connection);
            }
            finally
            {
                _CloseLocalConnection();
            }
        }

        public void AddInputParameters(ParameterSuite parameters)
        {
            DoAddInputParameters(_connection, parameters);
        }

        public void AddSegmentation(PlaneSegmentation planeSegmentation)
        {
            DoAddSegmentation(_connection, planeSegmentation);
        }

        public void AddObjectMeasurements(IList<ObjectMeasurementHeader> headers, IList<double[]> data)
        {
            DoAddObjectMeasurements(_connection, headers, data);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                _CloseLocalConnection();
            }

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Closes, disposes and nulls the field. A second call finds null and does nothing, so
        /// EndMeasurementSet followed by Dispose is harmless.
        /// </summary>
        private void _CloseLocalConnection()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }
    }
}
