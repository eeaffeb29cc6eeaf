/*
 * Carries the plate information, plate-data read arguments, optional external-data read arguments
 * and a workflow-running flag together as one IReadArgsBase, exposing each through read-only
 * public properties.
 */
using SoftMaxPro.ReaderInterface;
namespace SoftMaxPro.ViewController
{
	internal class ReadArgs : IReadArgsBase
	{
		private readonly IPlateInfo _plateInfo;
		private IReadPlateDataArgs _readPlateDataArgs;
		private readonly bool _isWorkflowRunning;
        /// <summary>
        /// With this constructor, ExternalDataReadArgs stays null and IsWorkflowRunning stays
        /// false.
        /// </summary>
        internal ReadArgs(IPlateInfo plateInfo, IReadPlateDataArgs readPlateDataArgs)
		{
			this._plateInfo = plateInfo;
			this._readPlateDataArgs = readPlateDataArgs;
		}
        internal ReadArgs(IPlateInfo plateInfo, IExternalDataReadArgs readArgs, IReadPlateDataArgs readPlateDataArgs, bool isWorkflowRunning)
		{
			this._plateInfo = plateInfo;
			this.ExternalDataReadArgs = readArgs;
			this._readPlateDataArgs = readPlateDataArgs;
			this._isWorkflowRunning = isWorkflowRunning;
		}
		public IPlateInfo PlateInfo
		{
			get
			{
				return this._plateInfo;
			}
		}
		/// <summary>
		/// Only the four-argument constructor assigns this; otherwise it is null.
		/// </summary>
		public IExternalDataReadArgs ExternalDataReadArgs
		{
			get;
			private set;
		}
        public IReadPlateDataArgs ReadPlateDataArgs
		{
			get
			{
				return this._readPlateDataArgs;
			}
		}
		public bool IsWorkflowRunning
		{
			get
			{
				return this._isWorkflowRunning;
			}
		}
	}
}
