using System;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
// using GALRARIX.SoftMaxPro.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Time base settings for MaxLine
    /// </summary>
    public class MaxlineSingleTimePointSettings : TimeBasedSettings
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public MaxlineSingleTimePointSettings()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="originalObject">Maxline Single seings</param>
        public MaxlineSingleTimePointSettings(TimeBasedSettings originalObject) : base(originalObject)
        {
        }

        /// <summary>
        /// Number of samples in the time based run
        /// </summary>
        public override int NumberOfTimeSamples
        {
            // A single time point read always has exactly one time sample, whatever the base
            // settings hold.
            get { return 1; }
        }

        /// <summary>
        /// Are the two objects compatible (always are)
        /// </summary>
        /// <param name="inSettings">Time base settings</param>
        /// <returns>Whether the settings are supported</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            // Unlike the other settings, this takes the whole reader settings object and checks
            // its TimeBasedSettings, not a settings object of its own type.
            ISMPReaderSettings readerSettings = inSettings as ISMPReaderSettings;
            if (readerSettings == null)
            {
                return false;
            }

            return readerSettings.TimeBasedSettings is MaxlineSingleTimePointSettings;
        }

        /// <summary>
        /// Copies the settings from the source to this instance (nothing actually happens)
        /// </summary>
        /// <param name="inSettings">Source settings</param>
        public override void CopyFrom(object inSettings)
        {
            ISMPReaderSettings readerSettings = inSettings as ISMPReaderSettings;
            if (readerSettings == null)
            {
                return;
            }

            // There are no per-instance values to copy, so the cast result is discarded and the
            // call changes nothing.
            _ = readerSettings.TimeBasedSettings as MaxlineSingleTimePointSettings;
        }

        /// <summary>
        /// Gets the parameter summary
        /// </summary>
        public override GALRARIX.Utilities.IParameterBase ParameterSummary
        {
            get { return new GALRARIX.Utilities.ParameterSuite(Resources.ReadTypeTitle) { DisplayName = Resources.Endpoint }; }
        }

        #region ISerializable implementation
        /// <summary>
        /// Writes the properties of the instance to an ISectionWriter object.
        /// </summary>
        /// <param name="sectionWriter">An ISectionWriter object that should be added to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        /// <summary>
        /// Reads the properties from a ISectionReader
        /// </summary>
        /// <param name="sectionReader">The ISectionReader object to read the properties from.</param>
        /// <returns>Whether the instance was successfully deserialized.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
