using System;
using System.Collections.Generic;
using System.Linq;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReadersCommon.Interfaces;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// More Settings Class
    /// </summary>
    public class ParadigmMoreSettings : SoftMaxPro.Readers.SettingsModel.MoreSettings, IDarkAdaptSettings, IBarcodeAction
    {
        #region Members
        /// <summary>
        /// Maps display text to read order; rebuilt whenever a detection method is assigned.
        /// </summary>
        private Dictionary<string, ProcModes> mReadOrderItems;
        private IDetectMethod mMethod;
        private ProcModes mReadOrder = ProcModes.Row;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ParadigmMoreSettings"/> class.
        /// </summary>
        public ParadigmMoreSettings()
            : base()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ParadigmMoreSettings"/> class.
        /// </summary>
        public ParadigmMoreSettings(ParadigmMoreSettings obj)
            : base(obj)
        {
            Attenuation = obj.Attenuation;
            AttenuationIsSupported = obj.AttenuationIsSupported;
            ReadOrder = obj.ReadOrder;
            // The read-order map is shared by reference with the source, and the detection method
            // is assigned after ReadOrder here.
            ReadOrderItems = obj.ReadOrderItems;
            Normalization = obj.Normalization;
            NormalizationIsSupported = obj.NormalizationIsSupported;
            InterlacedReading = obj.InterlacedReading;
            InterlacedReadingIsSupported = obj.InterlacedReadingIsSupported;
            ShowOptimizationDialog = obj.ShowOptimizationDialog;
            ShowOptimizationDialogIsSupported = obj.ShowOptimizationDialogIsSupported;
            // Assigning the detection method rebuilds ReadOrderItems, replacing the shared map
            // copied above.
            DetectionMethod = obj.DetectionMethod;
            AppendBarcodeToFileName = obj.AppendBarcodeToFileName;
            AppendBarcodeToSectionName = obj.AppendBarcodeToSectionName;
            BarcodeFileNameOptionSelected = obj.BarcodeFileNameOptionSelected;
            DarkAdaptDelayInSeconds = obj.DarkAdaptDelayInSeconds;
            DarkAdaptOn = obj.DarkAdaptOn;
            IsBarcodeAvailable = obj.IsBarcodeAvailable;
            MaximumDarkAdaptDelay = obj.MaximumDarkAdaptDelay;
            MinimumDarkAdaptDelay = obj.MinimumDarkAdaptDelay;
            ReplaceFilenameWithBarcode = obj.ReplaceFilenameWithBarcode;

        }
        #endregion



        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether attenuation supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if attenuation supported; otherwise, <c>false</c>.
        /// </value>
        public bool Attenuation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether attenuation is supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if attenuation is supported; otherwise, <c>false</c>.
        /// </value>
        public bool AttenuationIsSupported
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether [normalization].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [normalization]; otherwise, <c>false</c>.
        /// </value>
        public bool Normalization
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether normalization supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if normalization supported; otherwise, <c>false</c>.
        /// </value>
        public bool NormalizationIsSupported
        {
            get;
            set;

        }


        /// <summary>
        /// Gets or sets a value indicating whether [interlaced reading].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [interlaced reading]; otherwise, <c>false</c>.
        /// </value>
        public bool InterlacedReading
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [interlaced reading is supported].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [interlaced reading is supported ]; otherwise, <c>false</c>.
        /// </value>
        public bool InterlacedReadingIsSupported
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the method.
        /// </summary>
        /// <value>
        /// The method.
        /// </value>
        public IDetectMethod DetectionMethod
        {
            get
            {
                return mMethod;
            }
            set
            {
                // A null assignment is ignored, so the previous method and read-order list stay in
                // place.
                if (value != null)
                {
                    mMethod = value;
                    // The list is rebuilt from the method's AllModes flags in Column, Row, Well
                    // order; that order decides which mode the ReadOrder getter falls back to.
                    ReadOrderItems = new Dictionary<string, ProcModes>();
                    if ((mMethod.AllModes & ProcModes.Column) != 0)
                    {
                        ReadOrderItems.Add(SoftMaxPro.ParadigmPlugIn.Properties.Resources.Column, ProcModes.Column);
                  }
                    if ((mMethod.AllModes & ProcModes.Row) != 0)
                    {
                        ReadOrderItems.Add(SoftMaxPro.ParadigmPlugIn.Properties.Resources.Row, ProcModes.Row);
                    }
                    if ((mMethod.AllModes & ProcModes.Well) != 0)
                    {
                        ReadOrderItems.Add(SoftMaxPro.ParadigmPlugIn.Properties.Resources.Well, ProcModes.Well);
                    }
                }

            }
        }



        /// <summary>
        /// Gets or sets a value indicating whether [show optimization dialog].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show optimization dialog]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowOptimizationDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show optimization dialog is supported].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show optimization dialog is supported]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowOptimizationDialogIsSupported
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the order in which the instrument reads the plate.
        /// </summary>
        /// <value>
        /// The read order.
        /// </value>
        public ProcModes ReadOrder
        {
            get
            {
                // A stored order the current method does not support is silently replaced by the
                // first listed mode; with an empty list First() throws InvalidOperationException.
                if(ReadOrderItems != null && !ReadOrderItems.ContainsValue(mReadOrder))
                {
                    mReadOrder = ReadOrderItems.First().Value;
                }
                return mReadOrder;
            }
            set
            {
                try
                {
                    // The method is told first; if it throws, the stored order keeps its old
                    // value.
                    if (DetectionMethod != null)
                        DetectionMethod.ProcessMode = value;
                    mReadOrder = value;
                }
                catch
                {
                     //ignore the exception as it does not matter
                }
            }
        }

        /// <summary>
        /// Gets or sets the read order items.
        /// </summary>
        /// <value>
        /// The read order items.
        /// </value>
        public Dictionary<string, ProcModes> ReadOrderItems
        {
            get
            {
                return mReadOrderItems;
            }
            set
            {
                mReadOrderItems = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the parameter summary.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite paramSummary = new ParameterSuite(SoftMaxPro.Readers.ReadersCommonResourceHelper.GetString("MoreSettings"));
                paramSummary.DisplayName = SoftMaxPro.ParadigmPlugIn.Properties.Resources.More_Settings;
                if (IsReadOrderDisplayed)
                    paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, "ReadOrderID",
                        SoftMaxPro.ParadigmPlugIn.Properties.Resources.ReadOrder, ReadOrder.ToString(),
                        ""));
                if (ShowOptimizationDialog)
                    paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, "ShowOptimizerID",
                        SoftMaxPro.ParadigmPlugIn.Properties.Resources.ShowOptimizer, SoftMaxPro.ParadigmPlugIn.Properties.Resources.On,
                        ""));
                if (NormalizationIsSupported)
                    paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, "NormalizationID",
                SoftMaxPro.ParadigmPlugIn.Properties.Resources.Normalization, (Normalization) ? SoftMaxPro.ParadigmPlugIn.Properties.Resources.On : SoftMaxPro.ParadigmPlugIn.Properties.Resources.Off,
                ""));
                if (InterlacedReadingIsSupported)
                    paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, "InterlacedReadingID",
                    SoftMaxPro.ParadigmPlugIn.Properties.Resources.Interlaced_Reading, (InterlacedReading) ? SoftMaxPro.ParadigmPlugIn.Properties.Resources.On : SoftMaxPro.ParadigmPlugIn.Properties.Resources.Off,
                    ""));
                if (AttenuationIsSupported)
                    paramSummary.AddParameter(new GALRARIX.Utilities.ValueParameter(null, "AttenuationID",
                   SoftMaxPro.ParadigmPlugIn.Properties.Resources.Attenuation, (Attenuation) ? SoftMaxPro.ParadigmPlugIn.Properties.Resources.On : SoftMaxPro.ParadigmPlugIn.Properties.Resources.Off,
                   ""));
                return paramSummary;
            }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            get
            {
                return SoftMaxPro.Readers.ReadersCommonResourceHelper.GetString("MoreSettings");
            }
        }
        /// <summary>
        /// Returns type of UI class.
        /// </summary>
        /// <returns></returns>
        public override Type GetUIClassType()
        {
            return GetType();
        }
        #endregion

        #region IHasComparableSettings Members
        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            object clone = Activator.CreateInstance(GetType(),this);  
            return clone;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The read order's enum value seeds the hash.
            int hashCode = (int)ReadOrder;
            //It is necessary to use the odd numbers to be assigned to bool properties separately because if it's made a bool property then it
            //should return a value that is different from the ReadOrder mode
            hashCode += (Attenuation) ? 10 : hashCode;
            hashCode += (Normalization) ? 100 : hashCode;
            hashCode += (InterlacedReading) ? 1000 : hashCode;
            hashCode += (ShowOptimizationDialog) ? 10000 : hashCode;
            // DarkAdaptDelayInSeconds is added as is, so a delay of 111 with dark adapt off hashes
            // like a delay of 0 with it on; Equals still tells them apart.
            hashCode += (DarkAdaptOn) ? 111 : 0;
            hashCode += DarkAdaptDelayInSeconds;
            return hashCode;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The base comparison must have ruled out other types, or the cast below yields null
            // and the next line throws.
            if (!base.Equals(obj))
            {
                return false;
            }
            ParadigmMoreSettings objToBeComparedWith = obj as ParadigmMoreSettings;

            // Only the chosen options are compared; the IsSupported flags, barcode options and
            // dark-adapt limits do not affect equality.
            if (!Attenuation.Equals(objToBeComparedWith.Attenuation))
                return false;
            if (!Normalization.Equals(objToBeComparedWith.Normalization))
                return false;
            if (!InterlacedReading.Equals(objToBeComparedWith.InterlacedReading))
                return false;
            if (!ShowOptimizationDialog.Equals(objToBeComparedWith.ShowOptimizationDialog))
                return false;
            // Both sides go through the ReadOrder getter, so orders the method does not support
            // are compared after their fallback.
            if (!ReadOrder.Equals(objToBeComparedWith.ReadOrder))
                return false;
            if (!DarkAdaptOn.Equals(objToBeComparedWith.DarkAdaptOn))
                return false;
            if (!DarkAdaptDelayInSeconds.Equals(objToBeComparedWith.DarkAdaptDelayInSeconds))
                return false;
            return true;
        }

        /// <summary>
        /// Serialize the current instance of the object.
        /// </summary>
        /// <param name="sectionWriter">Instance of ISectionWriter.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, Attenuation, "Attenuation");
            SerializableObjectUtilities.WriteItem(sectionWriter, AttenuationIsSupported,
                                                "AttenuationIsSupported");
            SerializableObjectUtilities.WriteItem(sectionWriter, Normalization,
                                                "Normalization");
            SerializableObjectUtilities.WriteItem(sectionWriter, NormalizationIsSupported,
                                                "NormalizationIsSupported");
            SerializableObjectUtilities.WriteItem(sectionWriter, InterlacedReading,
                                                "InterlacedReading");
            SerializableObjectUtilities.WriteItem(sectionWriter, InterlacedReadingIsSupported,
                                                "InterlacedReadingIsSupported");
            SerializableObjectUtilities.WriteItem(sectionWriter, ShowOptimizationDialog,
                                                "ShowOptimizationDialog");
            // The write order here is the read order in Deserialize; the barcode and dark-adapt
            // groups come last so older files without them still load.
            SerializableObjectUtilities.WriteItem(sectionWriter, ReadOrder,
                                                "ReadOrder");
            SerializableObjectUtilities.WriteItem(sectionWriter, AppendBarcodeToFileName ,
                                               "AppendBarcodeToFileName");
            SerializableObjectUtilities.WriteItem(sectionWriter , AppendBarcodeToSectionName ,
                                               "AppendBarcodeToSectionName");
            SerializableObjectUtilities.WriteItem(sectionWriter , BarcodeFileNameOptionSelected ,
                                               "BarcodeFileNameOptionSelected");
            SerializableObjectUtilities.WriteItem(sectionWriter , ReplaceFilenameWithBarcode , 
                                               "ReplaceFilenameWithBarcode");
            SerializableObjectUtilities.WriteItem( sectionWriter, DarkAdaptDelayInSeconds,
                                                "DarkAdaptDelayInSeconds");
            SerializableObjectUtilities.WriteItem(sectionWriter, DarkAdaptOn,
                                                "DarkAdaptOn");
            SerializableObjectUtilities.WriteItem(sectionWriter, MaximumDarkAdaptDelay ,
                                                "MaximumDarkAdaptDelay");
            SerializableObjectUtilities.WriteItem(sectionWriter, MinimumDarkAdaptDelay ,
                                                  "MinimumDarkAdaptDelay");
        }

        /// <summary>
        /// Deserialize the current instance of the object.
        /// </summary>
        /// <param name="sectionReader">Instance of ISectionReader.</param>
        /// <returns></returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The first own field follows the base fields when the base read succeeded; otherwise
            // reading restarts at the section's first element.
            IElement element = base.Deserialize(sectionReader) ? sectionReader?.GetNext() : sectionReader?.GetFirst();
            Attenuation = SerializableObjectUtilities.ReadItem<bool>(element);
            AttenuationIsSupported = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            Normalization = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            NormalizationIsSupported = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            InterlacedReading = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            InterlacedReadingIsSupported = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            ShowOptimizationDialog = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            // Setting ReadOrder here also pushes the mode to DetectionMethod if one is already
            // assigned.
            ReadOrder = SerializableObjectUtilities.ReadItem<ProcModes>(sectionReader?.GetNext());
            long index = 0;
            // The lookup only tests whether the barcode group exists; the values are still read in
            // sequence with GetNext, so they must directly follow ReadOrder.
            IElement element1 = sectionReader.GetElement("AppendBarcodeToFileName", 0, out index);
            if (element1 != null)
            {
                AppendBarcodeToFileName = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
                AppendBarcodeToSectionName = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
                BarcodeFileNameOptionSelected = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
                ReplaceFilenameWithBarcode = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
            }
            // Dark-adapt fields are optional for files written before they existed; when absent
            // the current values are kept.
            element1 = sectionReader.GetElement("DarkAdaptDelayInSeconds", 0, out index);
            if (element1 != null)
            {
                DarkAdaptDelayInSeconds = SerializableObjectUtilities.ReadItem<int>(sectionReader?.GetNext());
                DarkAdaptOn = SerializableObjectUtilities.ReadItem<bool>(sectionReader?.GetNext());
                MaximumDarkAdaptDelay = SerializableObjectUtilities.ReadItem<int>(sectionReader?.GetNext());
                MinimumDarkAdaptDelay = SerializableObjectUtilities.ReadItem<int>(sectionReader?.GetNext());
            }
            return true;
        }
        #endregion

        #region IBarcodeAction Properties

        public bool AppendBarcodeToFileName { get; set; }

        public bool AppendBarcodeToSectionName { get; set; }

        public bool BarcodeFileNameOptionSelected { get; set; }

        public int DarkAdaptDelayInSeconds { get; set; }

        public bool DarkAdaptSupported
        {
            // Dark adapt is always reported as unsupported, although its values are still saved,
            // loaded and compared.
            get { return false; }
        }

        public bool DarkAdaptOn { get; set; }

        public bool IsBarcodeAvailable { get; set; }

        public int MaximumDarkAdaptDelay { get; set; }

        public int MinimumDarkAdaptDelay { get; set; }

        public bool ReplaceFilenameWithBarcode { get; set; }

        #endregion
    }
}
