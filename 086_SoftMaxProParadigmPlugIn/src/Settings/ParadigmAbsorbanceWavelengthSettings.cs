/*
 * Extends the Maxline absorbance wavelength settings with a read-mode title, which is copied,
 * compared, hashed, saved and loaded alongside the inherited data and shown as the display name of
 * the parameter summary. Serialize writes the title after the base data, and Deserialize reads it
 * back in that same order.
 */
using System;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public class ParadigmAbsorbanceWavelengthSettings : MaxlineAbsorbanceWavelengthSettings, ISettingsReadModeTitle
    {
        public ParadigmAbsorbanceWavelengthSettings()
            : this(0)
        {
        }

        public ParadigmAbsorbanceWavelengthSettings(int numberOfWavelengths)
            : base(numberOfWavelengths)
        {
        }

        /// <summary>
        /// Copies the inherited data through the base copy constructor, then the title.
        /// </summary>
        public ParadigmAbsorbanceWavelengthSettings(ParadigmAbsorbanceWavelengthSettings originalObject)
            : base(originalObject)
        {
            ReadModeTitle = originalObject.ReadModeTitle;
        }

        public string ReadModeTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Asks a fresh base-class instance for its UI type, so this subclass uses the same UI type
        /// as the plain Maxline settings.
        /// </summary>
        public override Type GetUIClassType()
        {
            return new MaxlineAbsorbanceWavelengthSettings().GetUIClassType();
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // The base summary is reused, and only its display name is replaced by the title.
                var result = base.ParameterSummary;
                (result as ParameterSuite).DisplayName = ReadModeTitle;

                return result;
            }
        }

        public override bool Equals(object obj)
        {
            // The base comparison runs first; a null ReadModeTitle on either side is compared as a value.
            if (!base.Equals(obj))
                return false;

            ParadigmAbsorbanceWavelengthSettings obj2 = obj as ParadigmAbsorbanceWavelengthSettings;

            if (obj2 == null || !string.Equals(ReadModeTitle, obj2.ReadModeTitle))
                return false;

            return true;
        }

        public override Collection<double> GetWavelengthValuesList()
        {
            var values = new Collection<double>();

            // Gives one value per entry in list order; an empty list gives an empty collection.
            foreach (var wavelengthObject in WavelengthList)
            {
                values.Add(wavelengthObject.Wavelength);
            }

            return values;
        }

        public override int GetHashCode()
        {
            // A null ReadModeTitle contributes zero.
            return base.GetHashCode() ^ (ReadModeTitle == null ? 0 : ReadModeTitle.GetHashCode());
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The title passes through the cartridge-name formatter with the writer's
            // RemoveRuntimeInfo flag before it is written as the last item.
            SerializableObjectUtilities.WriteItem(sectionWriter, CartridgeNameAndSerialFromatter.GetCartridgeName(ReadModeTitle, sectionWriter.RemoveRuntimeInfo), "ReadModeTitle");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base read returned true, the title is the next item; otherwise it is the
            // first item of the section.
            var first = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            ReadModeTitle = SerializableObjectUtilities.ReadItem<string>(first);

            return true;
        }
    }
}
