using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxProGxPInterface;

namespace SoftMaxPro.DataPersistence
{
  /// <summary>
  /// A single signed statement; the first seven items are positional, and the signer's guid is
  /// stored as a named string item.
  /// </summary>
  [XmlType(TypeName = "SerializableStatement")]
  public class SerializableStatementData : SerializableObject, ISoftMaxProStatement
  {
    /// <summary>
    /// Statement title.
    /// </summary>
    [XmlAttribute]
    public string StatementTitle { get; set; }

    /// <summary>
    /// Statement content.
    /// </summary>
    [XmlAttribute]
    public string Content { get; set; }

    /// <summary>
    /// Statement note.
    /// </summary>
    [XmlAttribute]
    public string Note { get; set; }

    /// <summary>
    /// Determines whether this instance is signed.
    /// </summary>
    [XmlAttribute]
    public bool IsSigned { get; set; }

    /// <summary>
    /// Gets and sets the signature date.
    /// </summary>
    [XmlAttribute]
    public string SignatureTimeStamp { get; set; }

    /// <summary>
    /// Gets and sets the user id for the signature
    /// </summary>
    [XmlAttribute]
    public string SignatureUserId { get; set; }

    /// <summary>
    /// Gets and sets the user name for the signature.
    /// </summary>
    [XmlAttribute]
    public string SignatureUserName { get; set; }

    /// <summary>
    /// Gets and sets the user guid of the signing person.
    /// </summary>
    [XmlAttribute]
    public Guid SignatureUserGuid { get; set; }

    /// <summary>
    /// Deserialize the file.
    /// </summary>
    /// <param name="sectionReader">The section reader.</param>
    /// <returns><c>true</c> if successfull.</returns>
    public override bool Deserialize(ISectionReader sectionReader)
    {
      // The read order must match Serialize; IsSigned comes after the three signature strings, not
      // where the properties are declared.
      StatementTitle = sectionReader.GetFirst().ReadItem<string>();
      Content = sectionReader.GetNext().ReadItem<string>();
      Note = sectionReader.GetNext().ReadItem<string>();
      SignatureTimeStamp = sectionReader.GetNext().ReadItem<string>();
      SignatureUserId = sectionReader.GetNext().ReadItem<string>();
      SignatureUserName = sectionReader.GetNext().ReadItem<string>();
      IsSigned = sectionReader.GetNext().ReadItem<bool>();

      long elementIndex;
      // The guid is looked up by name so sections that lack it still load; with no such element it
      // falls back to Guid.Empty.
      IElement elem = sectionReader.GetElement("SignatureUserGuid", 0, out elementIndex);
      if (elem != null)
      {
        string iid = elem.ReadItem<string>();

        // A null string maps to Guid.Empty; any non-null text that is not a valid guid makes the
        // Guid constructor throw.
        SignatureUserGuid = new Guid(iid ?? Guid.Empty.ToString());
      }
      else
      {
        SignatureUserGuid = Guid.Empty;
      }

      return true;
    }

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    /// <param name="sectionWriter">The section writer.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      sectionWriter.WriteItem(StatementTitle);
      sectionWriter.WriteItem(Content);
      sectionWriter.WriteItem(Note);
      sectionWriter.WriteItem(SignatureTimeStamp);
      sectionWriter.WriteItem(SignatureUserId);
      sectionWriter.WriteItem(SignatureUserName);
      sectionWriter.WriteItem(IsSigned);
      // The guid is written as text under the name that Deserialize looks up, so this name and the
      // one in GetElement must stay identical.
      sectionWriter.WriteItem(SignatureUserGuid.ToString(),"SignatureUserGuid");
    }
  }

  /// <summary>
  /// Class SerializableStatementsData.
  /// </summary>
  public class SerializableStatementsData : SerializableObject
  {
    /// <summary>
    /// The m_ statements
    /// </summary>
    // this is private so it will not serialize or deserialize, we want everything to
    // look at the property as it does additional checks to see if the user has rights to
    // edit a statement
    private readonly Collection<SerializableStatementData> mStatements;

    /// <summary>
    /// Initializes a new instance of the <see cref="SerializableStatementsData"/> class.
    /// </summary>
    public SerializableStatementsData()
    {
      // At this point the field is unassigned, so the property always returns null and the
      // collection is always created; the property has no setter, so XML loading fills this
      // instance rather than replacing it.
      if (SerializableStatement == null)
        mStatements = new Collection<SerializableStatementData>();
    }

    /// <summary>
    /// Gets and sets the name.
    /// </summary>
    /// <value>The name.</value>
    [XmlAttribute]
    public string Name { get; set; }

    /// <summary>
    /// Boolean value to check if the document is signed
    /// </summary>
    /// <value>Is document signed value.</value>
    [XmlAttribute]
    public bool IsDocumentSigned { get; set; }

    /// <summary>
    /// Gets the statement collection.
    /// </summary>
    /// <value>Statement collection.</value>
    [XmlElement]
    public Collection<SerializableStatementData> SerializableStatement { get { return mStatements; } }

    /// <summary>
    /// Gets and sets a value indicating whether this instance is statement locked.
    /// </summary>
    /// <value><c>true</c> if this instance is statement locked; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public bool IsStatementLocked { get; set; }

    /// <summary>
    /// Gets and sets a value indicating whether this instance is statement print locked.
    /// </summary>
    /// <value><c>true</c> if this instance is statement print locked; otherwise, <c>false</c>.</value>
    [XmlAttribute]
    public bool IsStatementPrintLocked { get; set; }

    /// <summary>
    /// Deserialize the file.
    /// </summary>
    /// <param name="sectionReader">The section reader.</param>
    /// <returns><c>true</c> if successfull.</returns>
    public override bool Deserialize(ISectionReader sectionReader)
    {
      IsDocumentSigned = sectionReader.GetFirst().ReadItem<bool>();
      // ReadList fills the existing collection returned by the getter, because the property
      // exposes no setter.
      sectionReader.GetNext().ReadList(SerializableStatement);

      // The two lock flags follow the statement list; their read order must match the order
      // Serialize writes them.
      IsStatementLocked = sectionReader.GetNext().ReadItem<bool>();

      IsStatementPrintLocked = sectionReader.GetNext().ReadItem<bool>();

      return true;
    }

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    /// <param name="sectionWriter">The section writer.</param>
    public override void Serialize(ISectionWriter sectionWriter)
    {
      sectionWriter.WriteItem(IsDocumentSigned);
      sectionWriter.WriteList(SerializableStatement);
      sectionWriter.WriteItem(IsStatementLocked);
      sectionWriter.WriteItem(IsStatementPrintLocked);
    }
  }
}
