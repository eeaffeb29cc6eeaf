using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;

namespace SoftMaxPro.DataPersistence
{
  /// <summary>
  /// Class representing serializable template plate.
  /// </summary>
  [XmlType(TypeName = "SerializableTemplatePlate")]
  public class SerializableTemplatePlateData : SerializableBaseSectionData
  {
    /// <summary>
    /// Gets and sets the plate blanks.
    /// </summary>
    /// <value>The plate blanks.</value>
    public Collection<RowColumnBase> PlateBlanks { get; set; }

    /// <summary>
    /// Gets and sets the plate samples.
    /// </summary>
    /// <value>The plate samples.</value>
    public Collection<SerializableSampleWellsData> PlateSamples { get; set; }

    /// <summary>
    /// Serializes this object.
    /// </summary>
    /// <param name="sectionWriter">The section writer.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      // The base section data is written first, so the plate lists always follow any items written
      // by the base class.
      base.Serialize(sectionWriter);

      sectionWriter.WriteList(PlateBlanks);
      sectionWriter.WriteList(PlateSamples);

    }

    /// <summary>
    /// Deserialize this object.
    /// </summary>
    /// <param name="sectionReader">The section reader (constructed before calling this function).</param>
    /// <returns><c>true</c> if successfull; otherwise <c>false</c>.</returns>
    public override Boolean Deserialize(ISectionReader sectionReader)
    {
        // When the base class reads its items, the plate blanks are the next item; when it does
        // not, the blanks are read from the start of the section.
        IElement currentObject = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
        PlateBlanks = currentObject.ReadItemList<RowColumnBase, RowColumn>() as Collection<RowColumnBase>;
        // A failed cast here leaves PlateSamples null rather than empty.
        PlateSamples = sectionReader.GetNext().ReadList<Collection<SerializableSampleWellsData>, SerializableSampleWellsData>() as Collection<SerializableSampleWellsData>;
        return true;
    }
  }
}
