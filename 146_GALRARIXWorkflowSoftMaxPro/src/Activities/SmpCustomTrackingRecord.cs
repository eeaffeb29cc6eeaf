/*
 * Tracking record that carries a free-text message at a chosen trace level under the fixed record
 * name "SmpCustomRecord", so tracking participants can select these records by name.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Activities.Tracking;
using System.Diagnostics.CodeAnalysis;

namespace GALRARIX.Workflow.SoftMaxPro.Activities
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Custom Activities out of scope for story")]
    public sealed class SmpCustomTrackingRecord : CustomTrackingRecord
    {
        private const string RecordName = "SmpCustomRecord";
        
        public SmpCustomTrackingRecord(string message, TraceLevel level)
            :base(RecordName, level)
        {
            _message = message;
        }

        public string Message{ get { return _message; } }

        /// <summary>
        /// Serialized as "readPlateMessage", and left out when null.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "readPlateMessage")]
        private string _message;
    }
}
