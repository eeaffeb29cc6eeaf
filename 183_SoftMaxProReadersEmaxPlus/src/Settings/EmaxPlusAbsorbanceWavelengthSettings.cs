/*
 * Holds absorbance wavelength settings for a filter-based reader, where each chosen wavelength has
 * to match an installed filter. A FilterConfiguration supplies the filter list and the allowed
 * minimum and maximum. Assigning it through CurrentFilterConfiguration copies those values into
 * the inherited range and installed-filter properties. CopyFrom snaps each wavelength to the
 * nearest installed filter. SetNumberOfWavelengths replaces any wavelength the validator rejects
 * with the first wavelength.
 */
using GALRARIX.Utilities;
using SoftMaxPro.Readers;

using SoftMaxPro.Readers.SettingsModel;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace SoftMaxPro.ReadersEmaxPlus.Settings
{
    public sealed class EmaxPlusAbsorbanceWavelengthSettings : MaxlineAbsorbanceWavelengthSettings
    {
        private FilterConfiguration mCurrentFilterConfiguration;

        /// <summary>
        /// Starts with the built-in eight-filter set and a single wavelength set to its first
        /// filter, 620.
        /// </summary>
        public EmaxPlusAbsorbanceWavelengthSettings()
            : base()
        {
            InitializeDefaultFilterList(true);
        }

        public EmaxPlusAbsorbanceWavelengthSettings(EmaxPlusAbsorbanceWavelengthSettings originalObject)
            : base(originalObject)
        {
            if (originalObject.CurrentFilterConfiguration != null)
            {
                // Goes through the property, so the range and installed filters are pushed into
                // the base. The same FilterConfiguration object is shared with the source rather
                // than a new one built.
                CurrentFilterConfiguration = originalObject.CurrentFilterConfiguration;
            }
            else
            {
                // Builds the default set without touching the wavelengths that the base
                // constructor already copied from the source.
                InitializeDefaultFilterList(false);
            }
        }

        public FilterConfiguration CurrentFilterConfiguration
        {
            get
            {
                return mCurrentFilterConfiguration;
            }
            set
            {
                // Range and installed filters are pushed into the base only when the configuration
                // changes. Assigning null stores null and leaves those base properties as they
                // were.
                if ((mCurrentFilterConfiguration == null) || (!mCurrentFilterConfiguration.Equals(value)))
                {
                    SetWavelengthSettingsProperties(value);
                }
                mCurrentFilterConfiguration = value;
            }
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                var parameters = base.ParameterSummary;
                var suite = parameters as ParameterSuite;
                // Only a ParameterSuite summary is renamed; any other summary type is returned as
                // the base built it.
                if (suite != null)
                {
                    suite.DisplayName = Properties.Resources.AbsReadMode;
                }
                return parameters;
            }
        }

        /// <summary>
        /// Writes the field directly rather than through the property, so MaxWavelength,
        /// MinWavelength and the installed filter wavelengths are not set from this default
        /// configuration here.
        /// </summary>
        private void InitializeDefaultFilterList(bool setFirstFilter)
        {
            mCurrentFilterConfiguration = new FilterConfiguration();
            mCurrentFilterConfiguration.MinimumFilterWavelength = 400;
            mCurrentFilterConfiguration.MaximumFilterWavelength = 750;
            mCurrentFilterConfiguration.FilterList.Clear();
            // Order matters: the first entry, 620, becomes the single default wavelength below.
            mCurrentFilterConfiguration.FilterList.Add(620);
            mCurrentFilterConfiguration.FilterList.Add(492);
            mCurrentFilterConfiguration.FilterList.Add(450);
            mCurrentFilterConfiguration.FilterList.Add(405);
            mCurrentFilterConfiguration.FilterList.Add(562);
            mCurrentFilterConfiguration.FilterList.Add(570);
            mCurrentFilterConfiguration.FilterList.Add(590);
            mCurrentFilterConfiguration.FilterList.Add(650);
            if (setFirstFilter)
            {
                SetNumberOfWavelengths(1);
                SetInputWavelength(mCurrentFilterConfiguration.FilterList[0].ToString(CultureInfo.InvariantCulture), 0);
            }
        }

        public override void CopyFrom(object inSettings)
        {
            // Accepts any Maxline absorbance settings; any other object is ignored without error.
            var originalObject = inSettings as MaxlineAbsorbanceWavelengthSettings;
            if (originalObject != null)
            {
                base.CopyFrom(originalObject);
                if (CurrentFilterConfiguration != null)
                {
                    // Moves each copied wavelength to the closest installed filter. For example,
                    // with installed filters 405, 450, 492 and 620, a copied 500 becomes 492
                    // because its distance, 8, is the smallest.
                    var filterList = CurrentFilterConfiguration.GetInstalledFilterList().ToList();
                    for (var i = 0; i < WavelengthList.Count; i++)
                    {
                        SetInputWavelength((GetNearestWavelength(filterList, WavelengthList[i].Wavelength)).ToString(CultureInfo.InvariantCulture), i);
                    }
                    // Resets the range from this object's own filter configuration, overwriting
                    // whatever range the base copy brought in.
                    MaxWavelength = CurrentFilterConfiguration.MaximumFilterWavelength;
                    MinWavelength = CurrentFilterConfiguration.MinimumFilterWavelength;
                }
            }
        }

        /// <summary>
        /// OrderBy is stable, so on a tie the filter earlier in the list wins: for 460, with 450
        /// and 470 both 10 away, whichever is listed first is returned. First throws
        /// InvalidOperationException when the list is empty.
        /// </summary>
        private static double GetNearestWavelength(System.Collections.Generic.IEnumerable<double> list, double wavelength)
        {
            return list.OrderBy(d => Math.Abs(d - wavelength)).First();
        }


        public override Type GetUIClassType()
        {
            return typeof(ReadersEmaxPlusGui.EmaxPlusAbsorbanceWavelengthSettingsUI);
        }

        private void SetWavelengthSettingsProperties(FilterConfiguration value)
        {
            if (value != null)
            {
                MaxWavelength = value.MaximumFilterWavelength;
                MinWavelength = value.MinimumFilterWavelength;
                // Replaces the installed filter set with the configuration's list instead of
                // merging the two.
                SupportedWavelengthRanges.InstalledFilterWavelengths.Clear();
                foreach (var filter in value.FilterList)
                {
                    SupportedWavelengthRanges.InstalledFilterWavelengths.Add(filter);
                }
            }
        }

        /// <summary>
        /// Rounds the wavelength to a whole number and appends F before validation, so 492.4 is
        /// checked as "492F".
        /// </summary>
        private bool IsKnownFilter(double wavelength)
        {
            return IsWavelengthInputValid(wavelength.ToString("0", CultureInfo.InvariantCulture) + "F");
        }

        /// <summary>
        /// After the base resizes the list, every wavelength the validator rejects is replaced by
        /// the first entry's wavelength; an empty list is left as it is.
        /// </summary>
        public override void SetNumberOfWavelengths(int numberOfWavelengths)
        {
            base.SetNumberOfWavelengths(numberOfWavelengths);
            foreach (var wavelength in WavelengthList)
            {
                if (!IsKnownFilter(wavelength.Wavelength))
                {
                    wavelength.Wavelength = WavelengthList[0].Wavelength;
                }
            }
        }

        /// <summary>
        /// Returns a new collection on each call, read from the inherited mWavelengths field, so
        /// changing it has no effect on the settings.
        /// </summary>
        public override Collection<double> GetWavelengthValuesList()
        {
            var wavelengthValues = new Collection<double>();
            foreach (var wavelength in mWavelengths)
            {
                wavelengthValues.Add(wavelength.Wavelength);
            }
            return wavelengthValues;
        }
    }
}
