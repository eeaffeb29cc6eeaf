using System;
using System.Linq;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
  /// <summary>
  /// Class SerializableReductionSettingsData.
  /// </summary>
  [XmlType(TypeName = "SerializableReductionSettings")]
  public class SerializableReductionSettingsData : SerializableObject
  {
    #region public properties
    /// <summary>
    /// Gets and sets the IsGroupBlankApplied flag.
    /// </summary>
    /// <value><c>true</c> if this instance is group blank applied; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsGroupBlankApplied { get; set; }

    /// <summary>
    /// Gets and Sets the GFactor.
    /// </summary>
    /// <value>G factor value.</value>
    [XmlAttribute]
    public Double GFactor { get; set; }

    /// <summary>
    /// Gets and sets the PresentationLogic value.
    /// NOTE: This will remain a DocumentModelWrapper.DataPresentationLogics enum for compatibility reasons.
    /// </summary>
    /// <value>Presenation Logic value.</value>
    [XmlAttribute]
    public DocumentModelWrapper.DataPresentationLogics PresentationLogic { get; set; }

    /// <summary>
    /// Gets and sets the GroupBlankMode.
    /// </summary>
    /// <value>Group Blank type.</value>
    [XmlAttribute]
    public DocumentModelWrapper.GroupBlankModes GroupBlankMode { get; set; }

    /// <summary>
    /// Gets and sets the IsSwitchPreReadAndNormal flag.
    /// </summary>
    /// <value><c>true</c> if this instance is switch pre read and normal; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsSwitchPreReadAndNormal { get; set; }

    /// <summary>
    /// Gets and sets the IsSetFirstPointToZero flag.
    /// </summary>
    /// <value><c>true</c> if this instance is set first point to zero; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsSetFirstPointToZero { get; set; }

    /// <summary>
    /// Gets and sets the IsPreReadApplied flag.
    /// </summary>
    /// <value><c>true</c> if this instance is pre read applied; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsPreReadApplied { get; set; }

    /// <summary>
    /// Gets and sets the IsPlateBlankApplied flag.
    /// </summary>
    /// <value><c>true</c> if this instance is plate blank applied; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsPlateBlankApplied { get; set; }

    /// <summary>
    /// Gets and sets the EndTimeOrEndWavelength value.
    /// </summary>
    /// <value>End Time/Wavelength.</value>
    [XmlAttribute]
    public Double EndTimeOrEndWavelength { get; set; }

    /// <summary>
    /// Gets and sets the LagTimeOrStartWavelength.
    /// </summary>
    /// <value>Lag time/Start wavelength.</value>
    [XmlAttribute]
    public Double LagTimeOrStartWavelength { get; set; }

    /// <summary>
    /// Gets and sets the MaxMeasurement value.
    /// </summary>
    /// <value>Max measurement.</value>
    [XmlAttribute]
    public Double MaxMeasurement { get; set; }

    /// <summary>
    /// Gets and sets the MinMeasurement value.
    /// </summary>
    /// <value>Min measurement.</value>
    [XmlAttribute]
    public Double MinMeasurement { get; set; }

    /// <summary>
    /// Gets and sets the OnsetValue.
    /// </summary>
    /// <value>Onset value.</value>
    [XmlAttribute]
    public Double OnsetValue { get; set; }

    /// <summary>
    /// Gets and sets the VMaxPoints.
    /// </summary>
    /// <value> VMax Points.</value>
    [XmlAttribute]
    public UInt16 VMaxPoints { get; set; }

    /// <summary>
    /// Gets and sets the ReductionOption.
    /// </summary>
    /// <value>Reduction option.</value>
    [XmlAttribute]
    public DocumentModelWrapper.ReductionOptions ReductionOption { get; set; }

    /// <summary>
    /// Gets and sets the Lm1BackgroundConstant.
    /// </summary>
    /// <value>Lm1 Background Constant.</value>
    [XmlAttribute]
    public Double Lm1BackgroundConstant { get; set; }

    /// <summary>
    /// Gets and sets the Lm2BackgroundConstant.
    /// </summary>
    /// <value>Lm2 background constant.</value>
    [XmlAttribute]
    public Double Lm2BackgroundConstant { get; set; }

    /// <summary>
    /// Gets and sets the Lm3BackgroundConstant.
    /// </summary>
    /// <value>Lm3 background constant.</value>
    [XmlAttribute]
    public Double Lm3BackgroundConstant { get; set; }

    /// <summary>
    /// Gets and sets the Lm4BackgroundConstant.
    /// </summary>
    /// <value>Lm4 background constant.</value>
    [XmlAttribute]
    public Double Lm4BackgroundConstant { get; set; }

    /// <summary>
    /// Gets and sets the Lm5BackgroundConstant.
    /// </summary>
    /// <value>Lm5 background constant.</value>
    [XmlAttribute]
    public Double Lm5BackgroundConstant { get; set; }

    /// <summary>
    /// Gets and sets the Lm6BackgroundConstant.
    /// </summary>
    /// <value>Lm6 background constant.</value>
    [XmlAttribute]
    public Double Lm6BackgroundConstant { get; set; }

    /// <summary>
    /// Gets and sets the IsPathBackgroundApplied.
    /// </summary>
    /// <value><c>true</c> if this instance is path background applied; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsPathBackgroundApplied { get; set; }

    /// <summary>
    /// Gets and sets the IsPathCheckApplied.
    /// </summary>
    /// <value><c>true</c> if this instance is path check applied; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public Boolean IsPathCheckApplied { get; set; }

    /// <summary>
    /// Gets and sets the WavelengthCombination.
    /// </summary>
    /// <value>Wavelength combination settings.</value>
    [XmlAttribute]
    public String WavelengthCombination { get; set; }

    /// <summary>
    /// Gets and sets the CustomWavelengthCombination.
    /// </summary>
    /// <value>Custom wavelength combination settings.</value>
    [XmlAttribute]
    public String CustomWavelengthCombination { get; set; }

    /// <summary>
    /// Gets and sets the CustomReductionFormula.
    /// </summary>
    /// <value>Custom reduction formula.</value>
    [XmlAttribute]
    public String CustomReductionFormula { get; set; }

    /// <summary>
    /// Allow wavelength interpolation
    /// </summary>
    [XmlAttribute]
    public Boolean Interpolate { get; set; }

    /// <summary>
    /// Allow channel interpolation.
    /// </summary>
    [XmlAttribute]
    public Boolean ChannelInterpolation { get; set; }


    /// <summary>
    /// Options for baseline correction.
    /// </summary>
    [XmlAttribute]
    public DocumentModelWrapper.BaselineOptions BaselineOption { get; set; }

    /// <summary>
    /// Points in the baseline correction.
    /// </summary>
    [XmlAttribute]
    public UInt16 BaselinePoints { get; set; }

    /// <summary>
    /// Multiplier in the baseline correction.
    /// </summary>
    [XmlAttribute]
    public Double BaselineMultiplier { get; set; }

    /// <summary>
    /// Points in the smoothing window.
    /// </summary>
    [XmlAttribute]
    public UInt16 SmoothingWindowPoints { get; set; }
    #endregion

    #region public functions
    /// <summary>
    /// Serialize the Data Reduction Settings. This is a base function override
    /// </summary>
    /// <param name="sectionWriter"><see cref="ISectionWriter"/> object to write the settings to.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      // Items are written and read back by position with no names, so this order must match
      // Deserialize exactly; inserting, removing or reordering an item shifts every later field
      // when an existing file is read.
      sectionWriter.WriteItem(IsGroupBlankApplied);
      sectionWriter.WriteItem(GFactor);
      sectionWriter.WriteItem(PresentationLogic);
      sectionWriter.WriteItem(GroupBlankMode);
      sectionWriter.WriteItem(IsSwitchPreReadAndNormal);
      sectionWriter.WriteItem(IsSetFirstPointToZero);
      sectionWriter.WriteItem(IsPreReadApplied);
      sectionWriter.WriteItem(IsPlateBlankApplied);
      sectionWriter.WriteItem(EndTimeOrEndWavelength);
      sectionWriter.WriteItem(LagTimeOrStartWavelength);
      sectionWriter.WriteItem(MaxMeasurement);
      sectionWriter.WriteItem(MinMeasurement);
      sectionWriter.WriteItem(OnsetValue);
      sectionWriter.WriteItem(VMaxPoints);
      sectionWriter.WriteItem(ReductionOption);
      sectionWriter.WriteItem(Lm1BackgroundConstant);
      sectionWriter.WriteItem(Lm2BackgroundConstant);
      sectionWriter.WriteItem(Lm3BackgroundConstant);
      sectionWriter.WriteItem(Lm4BackgroundConstant);
      sectionWriter.WriteItem(Lm5BackgroundConstant);
      sectionWriter.WriteItem(Lm6BackgroundConstant);
      sectionWriter.WriteItem(IsPathBackgroundApplied);
      sectionWriter.WriteItem(IsPathCheckApplied);
      sectionWriter.WriteItem(WavelengthCombination);
      sectionWriter.WriteItem(CustomWavelengthCombination);
      sectionWriter.WriteItem(CustomReductionFormula);
      sectionWriter.WriteItem(Interpolate);
      sectionWriter.WriteItem(BaselineOption);
      sectionWriter.WriteItem(BaselinePoints);
      sectionWriter.WriteItem(BaselineMultiplier);
      sectionWriter.WriteItem(SmoothingWindowPoints);

      // Version 6.5.5 data now has channel interpolation
      sectionWriter.WriteItem(ChannelInterpolation);
    }

    /// <summary>
    /// Deserialize the Data Reduction Settings. This is a base function override
    /// </summary>
    /// <param name="sectionReader"><see cref="ISectionReader"/> object to load the settings from.</param>
    /// <returns><c>true</c> if the object was successfully deserialized from the file</returns>
    public override bool Deserialize(ISectionReader sectionReader)
    {
      // GetFirst starts the positional walk; each GetNext below consumes the item the matching
      // WriteItem produced, so the read sequence mirrors Serialize item for item.
      IsGroupBlankApplied = sectionReader.GetFirst().ReadItem<Boolean>();
      GFactor = sectionReader.GetNext().ReadItem<Double>();
      PresentationLogic = sectionReader.GetNext().ReadItem<DocumentModelWrapper.DataPresentationLogics>();
      GroupBlankMode = sectionReader.GetNext().ReadItem<DocumentModelWrapper.GroupBlankModes>();
      IsSwitchPreReadAndNormal = sectionReader.GetNext().ReadItem<Boolean>();
      IsSetFirstPointToZero = sectionReader.GetNext().ReadItem<Boolean>();
      IsPreReadApplied = sectionReader.GetNext().ReadItem<Boolean>();
      IsPlateBlankApplied = sectionReader.GetNext().ReadItem<Boolean>();
      EndTimeOrEndWavelength = sectionReader.GetNext().ReadItem<Double>();
      LagTimeOrStartWavelength = sectionReader.GetNext().ReadItem<Double>();
      MaxMeasurement = sectionReader.GetNext().ReadItem<Double>();
      MinMeasurement = sectionReader.GetNext().ReadItem<Double>();
      OnsetValue = sectionReader.GetNext().ReadItem<Double>();
      VMaxPoints = sectionReader.GetNext().ReadItem<UInt16>();
      ReductionOption = sectionReader.GetNext().ReadItem<DocumentModelWrapper.ReductionOptions>();
      Lm1BackgroundConstant = sectionReader.GetNext().ReadItem<Double>();
      Lm2BackgroundConstant = sectionReader.GetNext().ReadItem<Double>();
      Lm3BackgroundConstant = sectionReader.GetNext().ReadItem<Double>();
      Lm4BackgroundConstant = sectionReader.GetNext().ReadItem<Double>();
      Lm5BackgroundConstant = sectionReader.GetNext().ReadItem<Double>();
      Lm6BackgroundConstant = sectionReader.GetNext().ReadItem<Double>();
      IsPathBackgroundApplied = sectionReader.GetNext().ReadItem<Boolean>();
      IsPathCheckApplied = sectionReader.GetNext().ReadItem<Boolean>();
      WavelengthCombination = sectionReader.GetNext().ReadItem<String>();
      CustomWavelengthCombination = sectionReader.GetNext().ReadItem<String>();
      CustomReductionFormula = sectionReader.GetNext().ReadItem<String>();

      // The section version records which fields the file holds; older files stop after
      // CustomReductionFormula, and the fields below then keep whatever values the object already
      // had.
      int version = sectionReader.GetSectionObject().Version;
      // Sections with version 60500 or lower end here; a section whose version is 60501 or higher
      // carries the five interpolation, baseline and smoothing items that follow.
      if (version > 60500)
      {
        // Interpolate is written right after CustomReductionFormula, so it must be the first item
        // read once the version check passes.
        Interpolate = sectionReader.GetNext().ReadItem<Boolean>();
        BaselineOption = sectionReader.GetNext().ReadItem<DocumentModelWrapper.BaselineOptions>();
        BaselinePoints = sectionReader.GetNext().ReadItem<ushort>();
        BaselineMultiplier = sectionReader.GetNext().ReadItem<double>();
        SmoothingWindowPoints = sectionReader.GetNext().ReadItem<UInt16>();
        // Version 6.5.5 data now has channel interpolation
        if (version > 60544)
        {
          // ChannelInterpolation is always the final item written, so any future field has to be
          // appended after it and behind a higher version check.
          ChannelInterpolation = sectionReader.GetNext().ReadItem<Boolean>();
        }
      }

      // Always reports success; a short or mismatched section surfaces through the reader calls
      // above rather than through this return value.
      return true;
    }
    #endregion
  }
}
