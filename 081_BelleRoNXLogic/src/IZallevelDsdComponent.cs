using BelleRo.Globals;
using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;
using BelleRo.Acquisition;

namespace BelleRo.NX.Logic
{
    /// <summary>
    /// Contract for the confocal calibration component: availability, calibration state and
    /// processing mode commands.
    /// </summary>
    public interface IZallevelDsdComponent : ILogicComponent
	{
		/// <summary>
		/// Combines several conditions, so check it rather than IsCalibrating alone before starting
		/// work.
		/// </summary>
		StateAccessParameter IsAvailableNow { get; } // Combination of OFFLINE, NOT CALIBRATING, CHANGE FILTER NOT ACTIVE
		bool IsCalibrating { get; }

        /// <summary>
        /// Text and state are separate parameters; they should be updated together.
        /// </summary>
        ValueParameter<CalibrationState> CalibrationStatus { get; }
        ValueParameter<string> CalibrationStatusText { get; }

        ValueParameter<bool> IsInChangeFilterMode { get; }

        ValueParameter<string> BackgroundCorrectionIlluminationSettingName { get; }
        /// <summary>
        /// Settings used for background correction; the name parameter above carries its display
        /// name.
        /// </summary>
        IlluminationSetting BackgroundCorrectionIlluminationSetting { get; set; }
        IlluminationSetting CalibrationIlluminationSetting { get; set; }
        /// <summary>
        /// A collection of Zallevel Dsd filter set names.
        /// </summary>
		DynamicEnumParameter ZallevelDsdFilterSet { get; }

	    /// <summary>
        /// A command parameter that launches a dialog (when connected to the UI) asking users to confirm the calibration.
        /// </summary>
		CommandParameter ZallevelAcquireCalibration { get; }
		/// <summary>
		/// Switches the processing mode between confocal and widefield.
		/// </summary>
		CommandParameter ZallevelSetProcessingModeToConfocal { get; }
		CommandParameter ZallevelSetProcessingModeToWidefield { get; }

	    /// <summary>
        /// Checks whether wideband active spot correction files can be copied from this source location.
        /// </summary>
        /// <param name="path">Path to source folder containing wideband active spot correction files</param>
        /// <returns>True if user can use their own settings file, false if setting file is illegal.</returns>
        bool CanLoadCalibrationFile( string path );

	    /// <summary>
        /// Loads wideband active spot correction files.
        /// </summary>
        /// <param name="path">Path to source folder containing wideband active spot correction files</param>
        /// <returns>True if user can use their own settings file, false if setting file is illegal.</returns>
        bool LoadCalibrationFile( string path );
    }
}
