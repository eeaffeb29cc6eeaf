/*
 * Holds the list of luminescence target wavelengths; the list's length is the number of spectral
 * samples reported to the base class. The list can be resized with zero entries, rebuilt from
 * wavelength values or copied into a fresh collection. Equality, hashing and compatibility look
 * only at the count or the type, never at the wavelength values.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.Readers.SettingsModel;
using GALRARIX.Utilities;

namespace SoftMaxPro.ReadersSpecLSettings
{
     public class SpectraMaxLLuminescenceWavelengthSettings : WavelengthSettings
    {
        /// <summary>
        /// CreateInitialWavelengths, CopySettings and CreateWavelengths replace this collection,
        /// while SetNumberOfWavelengths and Deserialize change it in place. Code holding the old
        /// collection does not see a replacement.
        /// </summary>
        public Collection<int> TargetWavelengths { get; set; } = new Collection<int>();

        public SpectraMaxLLuminescenceWavelengthSettings(SpectraMaxLLuminescenceWavelengthSettings originalObject) : base(originalObject)
        {
            CopySettings(originalObject);
        }

        /// <summary>
        /// Chains to the count constructor with 0, then replaces that empty list with a single zero
        /// entry, so the default holds one wavelength.
        /// </summary>
        public SpectraMaxLLuminescenceWavelengthSettings()
            : this(0)
        {
            CreateInitialWavelengths(1);
        }

        public SpectraMaxLLuminescenceWavelengthSettings(int numberOfWavelengths)
        {
            CreateInitialWavelengths(numberOfWavelengths);
        }

        /// <summary>
        /// Pads with zero entries or removes entries from the end; going from 3 to 1 removes the
        /// last two. A negative count empties the list, and the Count check stops removal at 0.
        /// </summary>
        public void SetNumberOfWavelengths(int count)
        {
            int difference = count - TargetWavelengths.Count;
            if (difference == 0)
            {
                return;
            }

            if (difference > 0)
            {
                for (int cnt = 0; cnt < difference; cnt++)
                {
                    TargetWavelengths.Add(0);
                }
            }
            else
            {
                for (int cnt = 0; cnt < -difference && TargetWavelengths.Count > 0; cnt++)
                {
                    TargetWavelengths.RemoveAt(TargetWavelengths.Count - 1);
                }
            }
        }

        public override int NumberOfSpectralSamples
        {
            get
            {
                return TargetWavelengths.Count;
            }
        }


        /// <summary>
        /// Two objects are equal when they hold the same number of wavelengths, whatever the
        /// values. A null or other-typed argument gives a null count and so returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var settings = obj as SpectraMaxLLuminescenceWavelengthSettings;

            return (NumberOfSpectralSamples == settings?.NumberOfSpectralSamples);
        }

        public override int GetHashCode()
        {
            return NumberOfSpectralSamples;
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            var settings = inSettings as SpectraMaxLLuminescenceWavelengthSettings;
            if (settings == null)
            {
                return false;
            }

            return true;
        }

        public override void CopyFrom(object inSettings)
        {
            var fluorescenceSettings = inSettings as SpectraMaxLLuminescenceWavelengthSettings;
            if (fluorescenceSettings == null)
            {
                return;
            }
         
            CopySettings(fluorescenceSettings); 
        }

        /// <summary>
        /// Builds a new collection so the two objects never share one list.
        /// </summary>
        private void CopySettings(SpectraMaxLLuminescenceWavelengthSettings originalObject)
        {
            if (originalObject == null)
            {
                return;
            }

            TargetWavelengths = new Collection<int>();
            foreach (var targetWavelength in originalObject.TargetWavelengths)
            {
                TargetWavelengths.Add(targetWavelength);
            }
            
        }

        /// <summary>
        /// Exactly one wavelength selects the Luminescence label; any other count, including 0,
        /// selects Luminescence2Wave.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                return new ParameterSuite("SpectraMaxLWavelengthsParameterID")
                {
                     DisplayName = TargetWavelengths.Count == 1 ? SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Luminescence : SoftMaxPro.ReadersSpecLSettings.Properties.Resources.Luminescence2Wave
                };
            }
        }

        /// <summary>
        /// Returns a single empty WavelengthSettings element; no wavelength values are written into
        /// it.
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {
                var xElementSettings = new XElement("WavelengthSettings");
                var  elements = new Collection<XElement>() { xElementSettings };
                return elements;
            }
        }

        private void CreateInitialWavelengths(int numberOfWavelengths)
        {
            TargetWavelengths = new Collection<int>();

            for (int cnt = 0; cnt < numberOfWavelengths; cnt++)
            {
                TargetWavelengths.Add(0);
            }
        }

        /// <summary>
        /// Takes each entry's EmWavelength and truncates it to an int, so 550.9 becomes 550.
        /// </summary>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            TargetWavelengths = new Collection<int>();
            foreach (WavelengthValues wavelength in wavelengthValues)
            {
                TargetWavelengths.Add((int)wavelength.EmWavelength);
            }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteList(TargetWavelengths, "TargetWavelengths");
        }

        /// <summary>
        /// Clears the list first so it ends up holding only the stored values. The element read is
        /// the next one after the base data when base.Deserialize returns true, otherwise the
        /// first.
        /// </summary>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();
            TargetWavelengths.Clear();
            element.ReadList(TargetWavelengths);
            return true;
        }
    }
}
