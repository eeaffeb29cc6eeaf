using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Serialization;
using DocumentModelInterface;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;


namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Base class for ReaderSettings classes.
    ///
    /// This class represents the settings that need to be sent to the reader to do a read.
    /// Also provides helper methods, setting up the read parameters and notification of settings change.
    /// </summary>
    public abstract class ReaderSettingsBaseAbstract : ReaderSettingsBase, ICloneable
    {
        /// <summary>
        /// Serialized as an XML attribute of the settings element, not as a child element.
        /// </summary>
        [XmlAttribute]  //To serialize it as a tag attribute instead of a tag element
        public abstract ReadType ReadType { get; set; }

        [XmlAttribute]  //To serialize it as a tag attribute instead of a tag element
        public abstract SettingsType SettingsType { get;}

        public abstract string FamilyName { get; }

        public abstract int WellScanDensity { get; }

        public abstract string WellScanPattern { get; }

        public abstract int PointsPerWell { get; }

        public abstract int NumberOfSpectralSamples { get; }

        public abstract int NumberOfTimeSamples { get; }

        public abstract double TimeIntervalInSeconds { get; }

        public abstract double RunTimeInSeconds { get; }

        /// <summary>
        /// Total number of rows on the plate
        /// </summary>
        public abstract int PlateNumberOfRows { get; }

        /// <summary>
        /// Total number of columns on the plate
        /// </summary>
        public abstract int PlateNumberOfColumns { get; }

        /// <summary>
        /// True if path check is used.
        /// </summary>
        public abstract bool IsPathCheckUsed { get; }

        /// <summary>
        /// True if a pre-read is used.
        /// </summary>
        public abstract bool IsPreReadUsed { get; }

        /// <summary>
        /// True if the read is a fluorescence polarization read.
        /// </summary>
        public abstract bool IsFluorescencePolarization { get; }


        /// <summary>
        /// Gets the first well.
        /// </summary>
        public abstract RowColumnBase FirstWell { get; }

        /// <summary>
        /// Used to identify well position and well index.
        /// </summary>
        /// <param name="pointIndex"></param>
        /// <param name="xPosition"></param>
        /// <param name="yPosition"></param>
        public virtual void GetPositionInformationForWellScanPoint( int pointIndex, out int xPosition, out int yPosition )
        {
            // Without a well-scan pattern every point is the well's centre.
            xPosition = 0;
            yPosition = 0;
        }

        /// <summary>
        /// Gets a list with all wells that need to be read
        /// </summary>
        public abstract IList<RowColumnBase> GetWellsToRead();

        /// <summary>
        /// Gets the spectral parameters (start, step, number of steps).
        /// </summary>
        /// <param name="startWavelength"></param>
        /// <param name="spectralStep"></param>
        /// <param name="spectralSteps"></param>
        public abstract void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps);

        /// <summary>
        /// Gets the wavelengths.
        /// </summary>
        /// <returns></returns>
        public abstract Collection<double> GetWavelengths();

        /// <summary>
        /// Gets the settings parameters.
        /// </summary>
        /// <returns>The parameter suite of the settings.</returns>
        public abstract ParameterSuite GetSettingsParameters();

        /// <summary>
        /// Creates a string array of wavelengths that represent what markings will appear on the filter control/jewel.
        /// </summary>
        public abstract string[] GetMeasurementLabels();

        /// <summary>
        /// Overridden by the derived classes to provide a double list of values that are the sensitivities that the reader can detect unadulterated.
        /// cosmetic end-user data that informs the reader to warn the user that the data may be saturated for a particular detection.
        /// Used for both top and bottom probes if applicable.
        /// </summary>
        public abstract double[] GetMaximumDataDisplayValueList();

        /// <summary>
        /// Function to get spectrum start wavelength
        /// </summary>
        public abstract double GetSpectrumStartWavelength();

        /// <summary>
        /// Function to get spectrum end wavelength
        /// </summary>
        public abstract double GetSpectrumEndWavelength();

        /// <summary>
        /// Function to get spectrum step wavelength
        /// </summary>
        public abstract double GetSpectrumStepWavelength();

        /// <summary>
        /// get-function for read from bottom
        /// </summary>
        public abstract bool IsReadFromBottom();

        

        /// <summary>
        /// When called, extracts those common values from the given settingsToClone and externally construct a new ReaderSettingsBase
        /// </summary>
        public virtual ReaderSettingsBase ExtractValuesFromExistingReaderSettings(ReaderSettingsBase settingsToClone)
        {
            // The same concrete type is cloned as a whole; from any other type this base has no
            // values of its own to take, so it returns itself.
            if (settingsToClone.GetType() == GetType())
            {
                return (ReaderSettingsBase)settingsToClone.Clone();
            }
            return this;
        }

        /// <summary>
        /// Compares with another settings object. Unlike ExtractValuesFromExistingReaderSettings,
        /// it creates nothing.
        /// </summary>
        public abstract bool IsExistingReaderSettingsValuesCompatible(ReaderSettingsBase settingsBaseToCompare);


        /// <summary>
        /// Adds Plate (includes cuvette changes for that plate) specific configuration to this ReaderSetting class.
        /// Typically called before using the settings to do read
        /// </summary>
        /// <param name="plateOrCuvetteDataAccess">Plate or Cuvette data</param>
        public virtual void ConfigureCuvetteForRead( IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess , int readingCuvetteIndex )
        {
            // Settings without cuvette-specific values have nothing to configure.
        }

        /// <summary>
        /// Adds Plate (includes cuvette changes for that plate) specific configuration to this ReaderSetting class.
        /// Typically called before using the settings to do read
        /// </summary>
        /// <param name="plateOrCuvetteDataAccess">Plate or Cuvette data ref</param>
        public virtual void ConfigureCuvettesForReadRef(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, Collection<int> cuvettesToRead)
        {
            // Settings without cuvette-specific values have nothing to configure.
        }

        /// <summary>
        /// Adds Plate (includes cuvette changes for that plate) specific configuration to this ReaderSetting class.
        /// Typically called before using the settings to do read
        /// </summary>
        /// <param name="plateOrCuvetteDataAccess">Plate or Cuvette data ref</param>
        public abstract void Configure(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess);

        /// <summary>
        /// Sets the number of wells in plate.
        /// </summary>
        /// <param name="plateSize">Size of the plate.</param>
        public abstract void SetNumberOfWellsInPlate(int plateSize);

        /// <summary>
        /// fills a dictionary with settings items
        /// </summary>
        public virtual ReaderDictionary GetReaderDictionary()
        {
            return new ReaderDictionary();
        }

        /// <summary>
        /// Gets the settings in serialized form.
        /// </summary>
        /// <returns>The serialized reader settings.</returns>
        public virtual Byte[] GetSerializedSettings( bool removeRuntimeInfo)
        {
            // Settings that are not stored in a document (such as wrapped legacy settings)
            // serialize to nothing.
            return new Byte[0];
        }

        /// <summary>
        /// Sets the settings from serialized form.
        /// </summary>
        /// <param name="serializedSettings"></param>
        public virtual void SetSerializedSettings( Byte[] serializedSettings )
        {
            // Nothing is stored by GetSerializedSettings here, so there is nothing to read back.
        }

        /// <summary>
        /// Satisfies ICloneable. Each implementation decides how deep the copy is.
        /// </summary>
        public abstract Object Clone();

        /// <summary>
        /// Fix up settings objects to match specific read modes require
        /// </summary>
        /// <param name="readMode"></param>
        public abstract void SetReadMode( ReadMode readMode );

        /// <summary>
        /// Can the settings object support pause and resume during a read session.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsInterruptOrAppendSupported( ) 
        {
            // By default only kinetic reads support pause and resume. Other read types must
            // override this to allow it.
            return ReadType == ReadType.Kinetic;
        }
 
    }
}
