/*
 * Holds the choices for exporting data: one of the time, plate or XML layouts, one of raw, reduced
 * or both, a file name, an XML signing flag and four include flags. The constructor loads the
 * stored layout, data-kind, file name and signing values through SettingsUtility, then switches
 * Time or Raw on when the loaded combination fails its check. SaveLastDataExportOptionsToAppConfig
 * writes those same values back, while the four include flags and ExportOptionSelected live only
 * in memory. SelectedFileExtension turns the layout flags into an SMPFileType.
 */
using System;
using System.Globalization;
using SoftMaxPro.Enums;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController.OptionsModel
{
    public class DataExportOptions : ICloneable
    {
        #region Private Data
        private bool mIsTimeFormatSelected;
        private bool mIsPlateFormatSelected;
        private bool mIsXMLFormatSelected;
        private bool mIsXMLFormat5Selected;
        private bool mIsRawFormatSelected;
        private bool mIsReducedFormatSelected;
        private bool mIsRawAndReducedFormatSelected;
        private string mSelectedFileName;
        
        private bool mIsLabelsIncludedSelected;
        private bool mIsFileNameIncludedSelected;
        private bool mIsUserAccountInformationIncludedSelected;
        private bool mIsInterpolateIncludedSelected;

        /// <summary>
        /// Driven by the three data-kind setters: each one sets it when its flag turns true, and
        /// turning a flag false leaves it as it was.
        /// </summary>
        private ExportOption mExportOption;

        private bool mSignXML;

        #endregion

        #region Constructor

        public DataExportOptions()
        {
            // Runs first so the checks below see stored values; every field is still at its
            // default here, so false or null is what gets handed to GetAppSetting as the default.
            GetLastDataExportOptionsFromAppConfig();

            // The inner expression groups as (Xml == Plate) == Time, which is true when one or all
            // three flags are set, so Time is forced on only when none or exactly two are set.
            // Example: only Xml set gives (true == false) == false, which is true, and nothing
            // changes; none set gives (false == false) == false, which is false, and Time turns
            // on. IsXmlFormat5Selected takes no part in this test.
            if (!(IsXmlFormatSelected == IsPlateFormatSelected == IsTimeFormatSelected))
            {
                IsTimeFormatSelected = true;
            }      

            // Same grouping for the data kinds: with none or two of them set, Raw is turned on,
            // and its setter also makes ExportOptionSelected Raw.
            if (!(IsRawFormatSelected == IsReducedFormatSelected == IsRawAndReducedFormatSelected))
            {
                IsRawFormatSelected = true;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Picks the type by priority: XML format 5, then XML, then plate; with none of those set
        /// it returns TimeFile whatever IsTimeFormatSelected holds.
        /// </summary>
        public SMPFileType SelectedFileExtension()
        {
            if(IsXmlFormat5Selected)
            {
                return SMPFileType.XmlFormat5;
            }
            if(IsXmlFormatSelected)
            {
                return SMPFileType.Xml;
            }
            return IsPlateFormatSelected ? SMPFileType.PlateFile : SMPFileType.TimeFile;
        }

        public bool IsTimeFormatSelected
        {
            get { return mIsTimeFormatSelected; }
            set
            {
                mIsTimeFormatSelected = value;
            }
        }

        public bool IsPlateFormatSelected
        {
            get { return mIsPlateFormatSelected; }
            set
            {
                mIsPlateFormatSelected = value;
            }
        }
        public bool IsXmlFormatSelected
        {
            get { return mIsXMLFormatSelected; }
            set
            {
                mIsXMLFormatSelected = value;
            }
        }

        public bool IsXmlFormat5Selected
        {
            get { return mIsXMLFormat5Selected; }
            set
            {
                mIsXMLFormat5Selected = value;
            }
        }

        public bool IsRawFormatSelected
        {
            get { return mIsRawFormatSelected; }
            set
            {
                mIsRawFormatSelected = value;
                // Only a true value touches ExportOptionSelected, and nothing clears the other two
                // flags, so several can be true at once and the one set true last decides
                // ExportOptionSelected.
                if(value)
                {
                    ExportOptionSelected = ExportOption.Raw;
                }
            }
        }

        public bool IsReducedFormatSelected
        {
            get { return mIsReducedFormatSelected; }
            set
            {
                mIsReducedFormatSelected = value;
                if(value)
                {
                    ExportOptionSelected = ExportOption.Reduced;
                }
            }
        }

        public bool IsRawAndReducedFormatSelected
        {
            get { return mIsRawAndReducedFormatSelected; }
            set
            {
                mIsRawAndReducedFormatSelected = value;
                if (value)
                {
                    ExportOptionSelected = ExportOption.RawAndReduced;
                }
            }
        }

        public bool IsLabelsIncludedSelected
        {
            get { return mIsLabelsIncludedSelected; }
            set 
            { 
                mIsLabelsIncludedSelected = value;
            }
        }

        public bool IsFileNameIncludedSelected
        {
            get { return mIsFileNameIncludedSelected; }
            set 
            { 
                mIsFileNameIncludedSelected = value;
            }
        }

        public bool IsUserAccountInformationIncludedSelected
        {
            get { return mIsUserAccountInformationIncludedSelected; }
            set 
            { 
                mIsUserAccountInformationIncludedSelected = value;
            }
        }

        public bool IsInterpolateIncludedSelected
        {
            get { return mIsInterpolateIncludedSelected; }
            set
            {
                mIsInterpolateIncludedSelected = value;
            }
        }

        public string SelectedFileName
        {
            get { return mSelectedFileName; }
            set 
            { 
                mSelectedFileName = value; 
            }
        }

        public ExportOption ExportOptionSelected
        {
            get { return mExportOption; }
            set 
            { 
                mExportOption = value; 
            }
        }

        public bool SignXML
        {
            get {return mSignXML; }
            set 
            {
                mSignXML = value;
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Writes nine keys; the four include flags and ExportOptionSelected are not stored.
        /// Boolean.ToString ignores the culture argument and always yields True or False, which
        /// bool.Parse reads back.
        /// </summary>
        public void SaveLastDataExportOptionsToAppConfig()
        {
            SettingsUtility.AddOrUpdateAppSetting("IsTimeFormatSelected", mIsTimeFormatSelected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("IsXMLFormatSelected", mIsXMLFormatSelected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("IsXMLFormat5Selected", mIsXMLFormat5Selected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("IsPlateFormatSelected", mIsPlateFormatSelected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("IsRawFormatSelected", mIsRawFormatSelected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("IsReducedFormatSelected", mIsReducedFormatSelected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("IsRawAndReducedFormatSelected", mIsRawAndReducedFormatSelected.ToString(CultureInfo.CurrentCulture));
            SettingsUtility.AddOrUpdateAppSetting("SelectedFileName", mSelectedFileName);
            SettingsUtility.AddOrUpdateAppSetting("SignXML", mSignXML.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Each flag goes through its property setter, so the data-kind flags reassign
        /// ExportOptionSelected in the order Raw, Reduced, RawAndReduced and the last true one
        /// wins. bool.Parse throws FormatException for stored text other than true or false
        /// (case-insensitive), and nothing here catches it.
        /// </summary>
        public void GetLastDataExportOptionsFromAppConfig()
        {
            IsTimeFormatSelected = bool.Parse(SettingsUtility.GetAppSetting("IsTimeFormatSelected", mIsTimeFormatSelected.ToString(CultureInfo.CurrentCulture)));
            IsXmlFormatSelected = bool.Parse(SettingsUtility.GetAppSetting("IsXMLFormatSelected", mIsXMLFormatSelected.ToString(CultureInfo.CurrentCulture)));
            IsXmlFormat5Selected = bool.Parse(SettingsUtility.GetAppSetting("IsXMLFormat5Selected", mIsXMLFormat5Selected.ToString(CultureInfo.CurrentCulture)));
            IsPlateFormatSelected = bool.Parse(SettingsUtility.GetAppSetting("IsPlateFormatSelected", mIsPlateFormatSelected.ToString(CultureInfo.CurrentCulture)));
            IsRawFormatSelected = bool.Parse(SettingsUtility.GetAppSetting("IsRawFormatSelected", mIsRawFormatSelected.ToString(CultureInfo.CurrentCulture)));
            IsReducedFormatSelected = bool.Parse(SettingsUtility.GetAppSetting("IsReducedFormatSelected", mIsReducedFormatSelected.ToString(CultureInfo.CurrentCulture)));
            IsRawAndReducedFormatSelected = bool.Parse(SettingsUtility.GetAppSetting("IsRawAndReducedFormatSelected", mIsRawAndReducedFormatSelected.ToString(CultureInfo.CurrentCulture)));
            SelectedFileName = SettingsUtility.GetAppSetting("SelectedFileName", mSelectedFileName);
            SignXML = bool.Parse(SettingsUtility.GetAppSetting("SignXML", mSignXML.ToString(CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// The new object's constructor reloads the stored layout, data-kind, file name and signing
        /// values, so the copy takes those from the settings rather than from this object; only the
        /// four include flags are copied from this instance.
        /// </summary>
        public object Clone()
        {
            var copy = new DataExportOptions();
            copy.IsFileNameIncludedSelected = this.IsFileNameIncludedSelected;
            copy.IsInterpolateIncludedSelected = this.IsInterpolateIncludedSelected;
            copy.IsLabelsIncludedSelected = this.IsLabelsIncludedSelected;
            copy.IsUserAccountInformationIncludedSelected = this.IsUserAccountInformationIncludedSelected;

            return copy;
        }
        #endregion
    }
}
