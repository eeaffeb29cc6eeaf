using System;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersSpecLSettings.Interface;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersSpecLSettings.Properties;

namespace SoftMaxPro.ReadersSpecLSettings
{
   /// <summary>
   /// Detector selection for six positions, shown as letters A to F. A position is selected when
   /// its entry holds the default PMT type; any other value counts as unselected.
   /// </summary>
   public class SpectraMaxLPmtSelectionSettings : IDisplayableSetting, ICloneable, ISettingsCompatibility, IPmtSelectionSettings
    {
       #region Fields

        /// <summary>
        /// number of pmts lamp has
        /// </summary>
        public const int SpecLMaximumNumberOfPmtPositions = 6;

        #endregion

        #region Constructors
       /// <summary>
        /// Constructor for Pmt Selection Settings
        /// </summary>
        public SpectraMaxLPmtSelectionSettings()
        {
            InitializeSettings();
        }

        /// <summary>
        /// No defaults are set first. A null source leaves both collections null, so later index
        /// access throws.
        /// </summary>
        public SpectraMaxLPmtSelectionSettings(SpectraMaxLPmtSelectionSettings originalObject)
        {
            CopySettings(originalObject);
        }

        #endregion

        #region Properties

        public bool PmtSelectAuto { get; set; }

        /// <summary>
        /// gets the number of Pmt positions this lamp has
        /// </summary>
        public int MaximumNumberOfPmtPositions
        {
            get { return SpecLMaximumNumberOfPmtPositions; }
        }

        public int GetNumberOfPmtsSelected()
        {
            int totalCounter = 0;
            // Relies on the selection list holding at least six entries; a shorter list throws
            // here.
            for (int i = 0; i < MaximumNumberOfPmtPositions; i++)
            {
                if (GetIsPmtSelected(i))
                    totalCounter++;
            }
            return totalCounter;
        }

        /// <summary>
        /// get if a particular pmt is selected
        /// </summary>
        /// <param name="index">pmt position of interes (0-based)</param>
        /// <returns>true if selected</returns>
        public bool GetIsPmtSelected(int index)
        {
            if (PmtSelections[index] == PothosPMTtype.PMTFirst)
                return true;
            return false;
        }

        /// <summary>
        /// set if avaliable pmt is selected ro not
        /// </summary>
        /// <param name="index">pmt position of interes (0-based)</param>
        /// <param name="isSelected">new value used to flag if pmt is used</param>
        public void SetIsPmtSelected(int index, bool isSelected)
        {
            PmtSelections[index] = isSelected ? PothosPMTtype.PMTFirst : PothosPMTtype.PMTBoth;
        }
        /// <summary>
        /// Gets or sets the PmtSelections
        /// </summary>                                                                                               
        public Collection<PothosPMTtype> PmtSelections { get; set; }

        /// <summary>
        /// Gets or sets the PmtRuns
        /// </summary>                                                                                               
        public Collection<int> PmtRuns { get; set; }
        /// <summary>
        /// Default instance settings for Pmt Selection
        /// </summary>
        public void InitializeSettings()
        {
            PmtSelectAuto = true;
            PmtRuns = new Collection<int>();
            PmtSelections = new Collection<PothosPMTtype>();
            for (int i = 0; i < SpecLMaximumNumberOfPmtPositions; i++)
            {
                PmtRuns.Add(0);
                PmtSelections.Add(PothosPMTtype.PMTFirst);
            }
        }

        /// <summary>
        /// is settings are in error state
        /// </summary>
        /// <param name="error">description of error</param>
        /// <returns>true when settings are in error</returns>
        public bool IsSettingsInError(out string error)
        {
            bool isValid = ValidatePmtSelection();
            error = isValid ? "" : Resources.PmtSelectionError;
            return !isValid;
        }

        /// <summary>
        /// Valid selections are exactly one position, all six, or two adjacent positions forming a
        /// pair that starts at A, C or E (A+B, C+D or E+F). Zero, three to five, or pairs such as
        /// B+C are rejected.
        /// </summary>
        private bool ValidatePmtSelection()
        {
            const int lastPositon = SpecLMaximumNumberOfPmtPositions;
            int[] selectedPmts = new int[lastPositon];
            int counter = 0;
            for (int i = 0; i < MaximumNumberOfPmtPositions ; i++)
            {
                if (GetIsPmtSelected(i))
                {
                    // Positions are collected in ascending order, so the first stored entry is
                    // always the lower one of a pair.
                    selectedPmts[counter] = i;
                    counter++;
                }
            }
            if (counter == 1)
                return true;

            if (counter == lastPositon)
                return true;

            if (counter != 2) //can't be 3 or more
                return false;

            //(B or D or F)
            if (selectedPmts[0] == 1 || selectedPmts[0] == 3 || selectedPmts[0] == 5)
                return false;

            // Only adjacent pairs pass: selected positions 2 and 3 (C, D) pass, while 2 and 4 do
            // not.
            return selectedPmts[1] == selectedPmts[0] + 1;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Compares run counts and selections position by position for the first six entries only;
        /// a shorter list in either object throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            var valueToCompare = obj as SpectraMaxLPmtSelectionSettings;

            if (valueToCompare == null)
                return false;

            for (int i = 0; i < MaximumNumberOfPmtPositions; i++)
            {
                if ((PmtRuns[i] != valueToCompare.PmtRuns[i]) ||
                    (PmtSelections[i] != valueToCompare.PmtSelections[i]))
                    return false;
            }
            return PmtSelectAuto == valueToCompare.PmtSelectAuto;
        }

        /// <summary>
        /// Uses the collections' reference hashes, so two objects that are equal by value usually
        /// get different hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return (PmtSelectAuto.GetHashCode() * 397 ^
                ((PmtSelections != null) ? PmtSelections.GetHashCode() : 0)) * 397 ^
                 ((PmtRuns != null) ? PmtRuns.GetHashCode() : 0);
        }

        /// <summary>
        /// Method to check for the Compatibility of the settings when settings are transferred from State Document to Reading Definition and viceversa respectively.
        /// </summary>
        /// <param name="inSettings">Input Settings parameter</param>
        /// <returns>True if the settings are compatible else False</returns>
        public bool IsCompatibleWith(object inSettings)
        {
            if (!(inSettings is SpectraMaxLPmtSelectionSettings))
                return false;

            return true;
        }

        /// <summary>
        /// Method to Copy from another object of the same type to the current object of the same type.
        /// </summary>
        /// <param name="inSettings">Source object of the same type whose values are to be copied from.</param>
        public void CopyFrom(object inSettings)
        {
            var inputSettings = inSettings as SpectraMaxLPmtSelectionSettings;
            CopySettings(inputSettings);
        }

        /// <summary>
        /// Method to Copy from another object of the same Type to the current object.
        /// </summary>
        /// <param name="settingsToCopy">Source of the same Type from where the values are to be copied.</param>
        private void CopySettings(SpectraMaxLPmtSelectionSettings settingsToCopy)
        {
            if (settingsToCopy == null)
                return;
            

            PmtSelectAuto = settingsToCopy.PmtSelectAuto;
            PmtRuns = new Collection<int>();
            // The entries are copied into new collections so that the two objects never share a
            // list.
            for (int i = 0; i < settingsToCopy.PmtRuns.Count; i++)
            {
                PmtRuns.Add(settingsToCopy.PmtRuns[i]);
            }
            PmtSelections = new Collection<PothosPMTtype>();
            for (int i = 0; i < settingsToCopy.PmtSelections.Count; i++)
            {
                PmtSelections.Add(settingsToCopy.PmtSelections[i]);
            }
        }

        /// <summary>
        /// Gets a string which summarize the setting
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.PMTSelections; }
        }

        /// <summary>
        /// The summary for the setting
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // In auto mode the summary shows the default text and ignores the individual
                // selections.
                string value = PmtSelectAuto ? Resources.Default : GetPmtSelectionString();
                string selections = Resources.PMTSelections;

                var parameter = new ParameterSuite("SpecLPmtSelectionSettingsParameterID") { DisplayName = selections };
                parameter.AddParameter(new ValueParameter(null, "SelectionsID",
                        Resources.LabelSelections, value, ""));

                return parameter;
            }
        }
        
        private string GetPmtSelectionString()
        {
            string positions = string.Empty;
            // Position letters in order; index 0 is A.
            string[] array = new[] { "A", "B", "C", "D", "E", "F" };

            for (int i = 0; i < MaximumNumberOfPmtPositions; i++)
            {
                if (PmtSelections[i] == PothosPMTtype.PMTFirst)
                    positions += array[i];
            }
            return positions.TrimEnd();
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return Activator.CreateInstance(GetType(), this);
        }

        #endregion

        #region ISerializableObject Members

        /// <summary>
        /// Method to serialize data to a file using the ISectionWriter 
        /// </summary>
        /// <param name="sectionWriter">The section writer</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(PmtSelectAuto, "PmtSelectAuto");
            sectionWriter.WriteList(PmtSelections, "PmtSelections");
            sectionWriter.WriteList(PmtRuns, "PmtRuns");
        }

        /// <summary>
        /// Method to Deserialize data from a file using the ISectionReader 
        /// </summary>
        /// <param name="sectionReader">The section reader</param>
        /// <returns>Return's true if the deserialization was successful, else false</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The lists are cleared and then refilled from the next two elements, so a document
            // with any other layout throws or misreads. This requires the collections to be
            // non-null beforehand.
            IElement next = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            PmtSelectAuto = next.ReadItem<bool>();
            PmtSelections.Clear();
            PmtRuns.Clear();
            sectionReader.GetNext().ReadList(PmtSelections);
            sectionReader.GetNext().ReadList(PmtRuns);

            return true;
        }

        #endregion
    }
}
