/*
 * Holds a started flag and a start time as parameters of the "AcquisitionStatus" suite.
 * HandleAcquisitionStarted sets them together for each new start. Shutdown puts them back to the
 * constructor's defaults of false and DateTime.MinValue.
 */
using System;
using BelleRo.Utilities.Parameters;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Overall status of the acquisitions that run beside single-image acquisition: when the last
    /// one started. Reset at each start and cleared at shutdown.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class AcquisitionStatusSuite : ParameterSuite
    {
        /// <summary>
        /// Ids under which the two parameters are created in this suite; they name the parameters
        /// within the suite.
        /// </summary>
        private const string _IsAcquisitionStartedId = "IsAcquisitionStarted";
        private const string _StartTimeId = "StartTime";

        public AcquisitionStatusSuite()
            : base("AcquisitionStatus")
        {
            IsAcquisitionStarted = ValueParameter<bool>.Create(this, _IsAcquisitionStartedId, string.Empty, string.Empty, false);
            StartTime = ValueParameter<DateTime>.Create(this, _StartTimeId, string.Empty, string.Empty, DateTime.MinValue);
        }

        public ValueParameter<bool> IsAcquisitionStarted { get; private set; }

        public ValueParameter<DateTime> StartTime { get; private set; }

        public void HandleAcquisitionStarted()
        {
            // Sets the time first and then the flag, so once the flag is true the time already
            // holds this start.
            StartTime.SetValue(DateTime.Now);
            IsAcquisitionStarted.SetValue(true);
        }

        public void Shutdown()
        {
            // Clears the flag before the time, the reverse of the start order, so the flag is
            // false before the time falls back to MinValue.
            IsAcquisitionStarted.SetValue(false);
            StartTime.SetValue(DateTime.MinValue);
        }
    }
}
