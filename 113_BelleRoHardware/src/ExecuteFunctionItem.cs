/*
 * Queue item that runs a device parameter's function and then signals EndExecuteFunction with no
 * payload or callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using BelleRo.StatusOutput;


namespace BelleRo.Hardware
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass",
        Justification = "Reviewed. Suppression is OK here.")]
    internal class ExecuteFunctionItem : DeviceQueueItem
    {
        private readonly IDeviceParameter _function;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecuteFunctionItem"/> class.
        /// </summary>
        /// <param name="operationID">The id.</param>
        /// <param name="deviceParameter">The device.</param>
        public ExecuteFunctionItem(int operationID, IDeviceParameter deviceParameter) : base(operationID)
        {
            // Null is rejected at construction so Execute can call RunFunction without a check.
            if (deviceParameter == null)
            {
                throw new ArgumentNullException("deviceParameter");
            }

            _function = deviceParameter;
        }

        public override void Execute()
        {
            s_log.LogAtLevel(LogLevel.Debug, "Timing: Executing ExecuteFunctionItem");
            // If RunFunction throws, the end event below is not raised.
            _function.RunFunction();

            // inform the DeviceQueueManager that we're finished here
            if (RaiseDeviceQueueEvent != null)
            {
                // Skipped silently when no sink is assigned, unlike items that invoke the delegate
                // directly.
                RaiseDeviceQueueEvent(DeviceQueueMessage.EndExecuteFunction, ID, null, null);
            }
        }
    }
}
