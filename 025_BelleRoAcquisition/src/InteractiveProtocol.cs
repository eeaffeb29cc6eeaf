using System;
using System.Diagnostics.CodeAnalysis;
using BelleRo.Globals;
using BelleRo.Utilities.Core;
using BelleRo.Utilities.Image;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Acquisition
{
	/// <summary>
	/// InteractiveProtocol specifies the settings to execute a single channel/stage position interactive acquisition.
	/// </summary>
	/// <include file='./Acquisition/Acquisition.xml' path='//Class[@name="InteractiveProtocol"]/*' />
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public class InteractiveProtocol : AcquisitionProtocolBase
	{
		/// <summary>
		/// This id names the suite in saved protocol files. Changing it stops existing .ia.xml
		/// files from loading.
		/// </summary>
		internal const string AcquisitionProtocolId = "InteractiveAcquisitionProtocol";

		/// <summary>
		/// Constructor for InteractiveProtocol.
		/// </summary>
		/// <include file='./Acquisition/Acquisition.xml' path='//Class[@name="InteractiveProtocol"]/Constructor[@name="InteractiveProtocol"]/*' />
		[CLSCompliant(false)]
		public InteractiveProtocol(BackgroundJobRunner runProtocolJob, SaveImagesManager saveImagesManager, 
			AcquisitionCompleteCallback acquisitionCompleteCallback, AcquisitionStatusMonitor monitor, IAutofocusRunner autofocusRunner, IFocusStabilizerRunnerAcquisition focusStabilizerRunner)
			: base(AcquisitionProtocolId, runProtocolJob, saveImagesManager, acquisitionCompleteCallback, monitor, autofocusRunner, focusStabilizerRunner)
		{
			// An interactive acquisition is a single channel and position, so time, Z and stage
			// series and protocol actions are all disabled before parameters are configured.
			this.TimeSeries.IsSeriesPermitted = false;
			this.ZSeries.IsSeriesPermitted = false;
			this.StageSeries.IsSeriesPermitted = false;
			this.ProtocolActionsSetting.IsActionsPermitted = false;
			// The false argument matches the disabled series above. MultidimensionalProtocol
			// passes true.
			ConfigureParameters(false);
		}

		/// <summary>
		/// Gets the protocol file extension.
		/// </summary>
		/// <include file='./Acquisition/Acquisition.xml' path='//Class[@name="InteractiveProtocol"]/Property[@name="ProtocolFileExtension"]/*' />
		public override string ProtocolFileExtension
		{
			// The double extension keeps interactive protocols apart from .mda.xml files in file
			// dialogs.
			get { return (@"*.ia.xml"); }
		}

		/// <summary>
		/// Gets the protocol file filter name.
		/// </summary>
		/// <include file='./Acquisition/Acquisition.xml' path='//Class[@name="InteractiveProtocol"]/Property[@name="ProtocolFileFilterName"]/*' />
		protected override string ProtocolFileFilterName
		{
			get { return UserStrings.InteractiveProtocolFileFilter; }
		}
	}
}
