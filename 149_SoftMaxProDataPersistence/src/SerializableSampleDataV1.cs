using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
  /// <summary>
  /// Class representing serializable sample data.
  /// </summary>
  [XmlType(TypeName = "SerializableSample")]
  public class SerializableSampleData : SerializableObject
  {
    /// <summary>
    /// Gets and sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets and sets the description 1 value.
    /// </summary>
    /// <value>Description 1 value.</value>
    public string Description1Value { get; set; }

    /// <summary>
    /// Gets and sets the description 2 value.
    /// </summary>
    /// <value>Description 2 value.</value>
    public string Description2Value { get; set; }

    /// <summary>
    /// Gets and sets the description 1 step value
    /// </summary>
    public Double Description1StepByValue { get; set; }

    /// <summary>
    /// Gets and sets the description 2 step value
    /// </summary>
    public Double Description2StepByValue { get; set; }

    /// <summary>
    /// Gets and description 1 operator
    /// </summary>
    public int Description1Operator { get; set; }

    /// <summary>
    /// Gets and description 2 operator
    /// </summary>
    public int Description2Operator { get; set; }

    /// <summary>
    /// Gets and Sets the series direction value
    /// </summary>
    public int SeriesDirection { get; set; }

    /// <summary>
    /// Gets and sets whether the serial reverse is enabled.
    /// </summary>
    public bool ReverseSeriesEnabled { get; set; }

    /// <summary>
    /// Gets and sets the initial x direction
    /// </summary>
    public int InitialXDirection { get; set; }

    /// <summary>
    /// Gets and sets the initial y direction
    /// </summary>
    public int InitialYDirection { get; set; }

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    /// <param name="sectionWriter">The section writer.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      // Each item carries an explicit name, and the fields from Description1StepByValue onward are
      // read back by that name, so these name strings must stay unchanged.
      sectionWriter.WriteItem(Name, "Name");
      sectionWriter.WriteItem(Description1Value, "Description1Value");
      sectionWriter.WriteItem(Description2Value, "Description2Value");
      sectionWriter.WriteItem(Description1StepByValue, "Description1StepByValue");
      sectionWriter.WriteItem(Description2StepByValue, "Description2StepByValue");
      sectionWriter.WriteItem(Description1Operator, "Description1Operator");
      sectionWriter.WriteItem(Description2Operator, "Description2Operator");
      sectionWriter.WriteItem(SeriesDirection, "SeriesDirection");
      sectionWriter.WriteItem(ReverseSeriesEnabled, "ReverseSeriesEnabled");
      sectionWriter.WriteItem(InitialXDirection, "InitialXDirection");
      sectionWriter.WriteItem(InitialYDirection, "InitialYDirection");
    }

    /// <summary>
    /// Deserialize this instance.
    /// </summary>
    /// <param name="sectionReader">The section reader.</param>
    /// <returns><c>true</c> if successfull; otherwise <c>false</c></returns>
    public override bool Deserialize(ISectionReader sectionReader)
    {
      // The first three items are read by position, so Name, Description1Value and
      // Description2Value must remain the first three items written.
      Name = sectionReader.GetFirst().ReadItem<string>();
      Description1Value = sectionReader.GetNext().ReadItem<string>();
      Description2Value = sectionReader.GetNext().ReadItem<string>();

      // Series fields exist only in sections of version 60106 or later; for older files they keep
      // their default or existing values.
      if (sectionReader.GetSectionObject().Version >= 60106)
      {
        // These fields are looked up by name rather than by position, so their read order does not
        // depend on the write order.
        Description1StepByValue = SerializableObjectUtility.ReadItem<double>(sectionReader, "Description1StepByValue");
        Description2StepByValue = SerializableObjectUtility.ReadItem<double>(sectionReader, "Description2StepByValue");
        Description1Operator = SerializableObjectUtility.ReadItem<int>(sectionReader, "Description1Operator");
        Description2Operator = SerializableObjectUtility.ReadItem<int>(sectionReader, "Description2Operator");
        SeriesDirection = SerializableObjectUtility.ReadItem<int>(sectionReader, "SeriesDirection");
        ReverseSeriesEnabled = SerializableObjectUtility.ReadItem<bool>(sectionReader, "ReverseSeriesEnabled");
        InitialXDirection = SerializableObjectUtility.ReadItem<int>(sectionReader, "InitialXDirection");
        InitialYDirection = SerializableObjectUtility.ReadItem<int>(sectionReader, "InitialYDirection");
      }

      // Always returns true; the version check only decides how many fields are filled in.
      return true;
    }
  }

  /// <summary>
  /// Class representing serializable sample description.
  /// </summary>
  [XmlType(TypeName = "SerializableSampleDescription")]
  public class SerializableSampleDescriptionData : SerializableObject
  {
    /// <summary>
    /// Gets and sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets and sets the unit.
    /// </summary>
    /// <value>The unit.</value>
    public string Unit { get; set; }

    /// <summary>
    /// Gets and sets the is dilution factor parameter.
    /// </summary>
    /// <value>Is calculated parameter.</value>
    public Boolean IsADilutionFactor { get; set; }

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    /// <param name="sectionWriter">The section writer.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      // Written without names and read purely by position, so Name, Unit and IsADilutionFactor
      // must keep this order.
      sectionWriter.WriteItem(Name);
      sectionWriter.WriteItem(Unit);
      sectionWriter.WriteItem(IsADilutionFactor);
    }

    /// <summary>
    /// Deserialize this instance.
    /// </summary>
    /// <param name="sectionReader">The section reader.</param>
    /// <returns><c>true</c> if successfull; otherwise <c>false</c></returns>
    public override bool Deserialize(ISectionReader sectionReader)
    {
      Name = sectionReader.GetFirst().ReadItem<string>();
      Unit = sectionReader.GetNext().ReadItem<string>();
      IsADilutionFactor = sectionReader.GetNext().ReadItem<bool>();

      return true;
    }
  }

  /// <summary>
  /// Class representing serializable sample wells.
  /// </summary>
  [XmlType(TypeName = "SerializableSampleWells")]
  public class SerializableSampleWellsData : SerializableObject
  {
    /// <summary>
    /// Gets and sets the name of the group.
    /// </summary>
    /// <value>The name of the group.</value>
    public string GroupName { get; set; }

    /// <summary>
    /// Gets and sets the name of the sample.
    /// </summary>
    /// <value>The name of the sample.</value>
    public string SampleName { get; set; }

    /// <summary>
    /// Gets and sets the is group blank.
    /// </summary>
    /// <value>is group blank.</value>
    public bool IsGroupBlank { get; set; }

    /// <summary>
    /// Gets and sets the sample wells.
    /// </summary>
    /// <value>The sample wells.</value>
    public Collection<RowColumnBase> SampleWells { get; set; }

    /// <summary>
    /// Serializes this object.
    /// </summary>
    /// <param name="sectionWriter">The section writer.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      // The well list comes last; it is read back as a list of RowColumn items exposed as
      // RowColumnBase.
      sectionWriter.WriteItem(GroupName);
      sectionWriter.WriteItem(SampleName);
      sectionWriter.WriteItem(IsGroupBlank);
      sectionWriter.WriteList(SampleWells);
    }

    /// <summary>
    /// Deserialize this object.
    /// </summary>
    /// <param name="sectionReader">The section reader (constructed before calling this function).</param>
    /// <returns><c>true</c> if successfull; otherwise <c>false</c>.</returns>
    public override Boolean Deserialize(ISectionReader sectionReader)
    {
      GroupName = sectionReader.GetFirst().ReadItem<string>();
      SampleName = sectionReader.GetNext().ReadItem<string>();
      IsGroupBlank = sectionReader.GetNext().ReadItem<bool>();
      // The 'as' cast yields null when ReadItemList does not return a Collection<RowColumnBase>,
      // so SampleWells can be null after loading.
      SampleWells = sectionReader.GetNext().ReadItemList<RowColumnBase, RowColumn>() as Collection<RowColumnBase>;

      return true;
    }
  }
}
