using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// MultidimensionalProtocol supports established and versioned acquisition protocol that 
	/// provides settings that do not require recompilation for added functionality.
	/// </summary>
	/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MultidimensionalProtocol"]/*' />
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class MultidimensionalProtocol : AcquisitionProtocolBase
	{
		/// <summary>
		/// This id names the suite in saved .mda.xml files. Changing it stops existing protocols
		/// from loading.
		/// </summary>
		internal const string AcquisitionProtocolId = "AcquisitionProtocol";

		/// <summary>
		/// Constructor for MultidimensionalProtocol.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MultidimensionalProtocol"]/Constructor[@name="MultidimensionalProtocol"]/*' />
		[CLSCompliant(false)]
		public MultidimensionalProtocol(BackgroundJobRunner runProtocolJob, SaveImagesManager saveImagesManager, 
			AcquisitionCompleteCallback acquisitionCompleteCallback, AcquisitionStatusMonitor monitor, IAutofocusRunner autofocusRunner, IFocusStabilizerRunnerAcquisition focusStabilizerRunner)
			: base(AcquisitionProtocolId, runProtocolJob, saveImagesManager, acquisitionCompleteCallback, monitor, autofocusRunner, focusStabilizerRunner)
		{
			// The suite version is recorded with saved protocols. Loading code can compare against
			// it to handle older files.
			SuiteMajorVersion = 2;
			SuiteMinorVersion = 0;
			// All dimensions and actions are allowed here, and ConfigureParameters(true) builds
			// the parameters for them.
			this.TimeSeries.IsSeriesPermitted = true;
			this.ZSeries.IsSeriesPermitted = true;
			this.StageSeries.IsSeriesPermitted = true;
			this.ProtocolActionsSetting.IsActionsPermitted = true;
			ConfigureParameters(true);
		}

		/// <summary>
		/// Gets the protocol file extension.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MultidimensionalProtocol"]/Property[@name="ProtocolFileExtension"]/*' />
		public override string ProtocolFileExtension
		{
			// Together with the filter name, this extension selects multidimensional protocol
			// files in file dialogs.
			get { return (@"*.mda.xml"); }
		}

		/// <summary>
		/// Gets the protocol file filter name.
		/// </summary>
		/// <include file='Acquisition/Acquisition.xml' path='//Class[@name="MultidimensionalProtocol"]/Property[@name="ProtocolFileFilterName"]/*' />
		protected override string ProtocolFileFilterName
		{
			get { return UserStrings.MdaProtocolFileFilter; }
		}
	}
}
