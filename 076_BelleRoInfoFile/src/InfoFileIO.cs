/*
 * Reads and writes an XML info file that describes a dataset. The root element holds a creation
 * time and a version, plus an optional measurements element naming a database, a channels element
 * of channel entries, and planes elements that each wrap plane entries. WriteInfoFile turns
 * channel and plane collections into that layout. ReadInfoFile loads the XML, checks the root name
 * and the version's major number, then passes the root to the channel and plane parsers, which
 * append to the caller's cleared collections. Plane parsing makes two passes over the planes
 * elements: one decides whether every entry names the same file, the next builds the PlaneInfo
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using System.Security.Permissions;

namespace BelleRo.InfoFile
{
#region InfoFileIO class
/// <summary>
/// Has only static members and a private constructor, so it is never instantiated.
/// </summary>
public sealed class InfoFileIO
{
    #region _ConfigureChannelInfoFromXml method

    /// <summary>
    /// Appends one ChannelInfo for each channel element found under any channels child of the
    /// container. It does not clear the collection first; ReadInfoFile clears it before calling.
    /// Missing step or value attributes throw FileFormatException.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "channelWavelength")]
    [SuppressMessage("Microsoft.Design",      "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
static private void _ConfigureChannelInfoFromXml
(
System.Xml.Linq.XContainer datasetElement,
ref ICollection<ChannelInfo> channelInfo
)
{
foreach (XElement channelSetElement in datasetElement.Elements("channels"))
    {
    foreach (XElement channelElement in channelSetElement.Elements("channel"))
        {
        XAttribute channelStepAttribute       = channelElement.Attribute("step");
        XAttribute channelWavelengthAttribute = channelElement.Attribute("wavelength");
        XAttribute channelNameAttribute       = channelElement.Attribute("value");
        XAttribute channelXAttribute          = channelElement.Attribute("pixelWidth");
        XAttribute channelYAttribute          = channelElement.Attribute("pixelHeight");
        XAttribute channelNAttribute          = channelElement.Attribute("bitDepth");
        if (channelStepAttribute == null || channelNameAttribute == null)
            {
            throw new System.IO.FileFormatException("Invalid channel element for info file in XML file");
            }
        // Parsed with the invariant culture, so "532.5" reads the same under any locale setting;
        // an absent wavelength becomes 0.0.
        double channelWavelength
            = channelWavelengthAttribute == null ? 0.0 : 
                Double.Parse(channelWavelengthAttribute.Value, CultureInfo.InvariantCulture);
        // The explicit XAttribute-to-int conversion uses XML number rules; a non-integer value
        // throws FormatException, which propagates out of this method unchanged.
        int pixelWidth  = channelXAttribute == null ? 0 : (int) channelXAttribute;
        int pixelHeight = channelYAttribute == null ? 0 : (int) channelYAttribute;
        int bitDepth    = channelNAttribute == null ? 0 : (int) channelNAttribute;

        // The step and name casts read the required attributes; a non-integer step throws here,
        // after the channel's other values were parsed.
        channelInfo.Add
            (new ChannelInfo
                (newStep        : (int)    channelStepAttribute,
                 newName        : (string) channelNameAttribute,
                 newWavelength  : (double) channelWavelength,
                 newPixelWidth  : pixelWidth,
                 newPixelHeight : pixelHeight,
                 newBitDepth    : bitDepth));

        }
    }
}

    #endregion

    #region _ConfigurePlaneInfoFromXml method

    /// <summary>
    /// Builds one PlaneInfo per plane element and appends it to the caller's collection, which
    /// ReadInfoFile clears beforehand.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
static private void _ConfigurePlaneInfoFromXml
(
System.Xml.Linq.XContainer datasetElement,
ref ICollection<PlaneInfo> planeInfo
)
{
//===================================================
// Note that an info data file can be in one of four states, as described by n:m,
// where n is the number of filenames and m is the number of planes per filename.
// 0:m is when all the data is stored on the images, in which case m = 1.
// 1:1 is when all the data is stored in one file, but the image info is still
//     in a separate info file.
// n:m is when the image data is stored in n different files with the associated
//     metadata stored in the images.
// n:1 is not allowed, because it could effectively be n:m with m = 1.
// The bottom line is that this function infers, from the number of plane files
// listed in the info data, whether there are one or more plane files in the
// dataset, and it also infers whether there is one or more planes per file.
//
// Also, if a plane element carries its position within the file, the plane
// is never treated as being the only plane in its file.
//===================================================

int setNumber;

// Elements returns a lazy sequence; both loops below enumerate it separately and visit the same
// planes elements in document order.
var planeFilenamesElements = datasetElement.Elements("planes");

//------------------------------------------
// Determine whether each plane filename is unique.
//------------------------------------------
bool isAllSameFileName = true;
// Holds the first name seen; every later entry is compared against it.
String planeFileName = null;

foreach (var planeFilenamesElement in planeFilenamesElements)
    {
    XAttribute planeFilenameAttribute = planeFilenamesElement.Attribute("filename");

    XAttribute planeLinkOnlyAttribute = planeFilenamesElement.Attribute("link");

    // Exactly one of filename and link must be present. For example, filename="a.tif" together
    // with link="b" throws, and so does a planes element carrying neither.
    if (planeFilenameAttribute == null != (planeLinkOnlyAttribute == null))
        {
        // Do nothing.
        }
    else
        {
        throw new System.IO.FileFormatException
            ("Invalid planes element in for Dataset in info file");
        }

    string planeFilenameFromAttribs;
    // A link-only entry uses the link value as its name and skips the rooted-path check that
    // filename values get.
    if (planeFilenameAttribute == null)
        {
        planeFilenameFromAttribs = planeLinkOnlyAttribute.Value;
        }
    else
        {
        // Filename values must be relative to the info file, so a value such as "/data/a.tif" is
        // rejected.
        if (System.IO.Path.IsPathRooted(planeFilenameAttribute.Value))
            {
            throw new System.IO.FileFormatException
                    ("Embedded file has absolute path");
            }

        planeFilenameFromAttribs = planeFilenameAttribute.Value;
        }

    if (planeFileName == null)
        {
        planeFileName = planeFilenameFromAttribs;
        }
    // String.Equals is ordinal and case-sensitive. The flag stays true only if every entry matches
    // the first: "a.tif","a.tif" gives true, while "a.tif","A.tif" gives false.
    isAllSameFileName &= planeFileName.Equals(planeFilenameFromAttribs);
    }
//------------------------------------------

foreach (var planeFilenamesElement in planeFilenamesElements)
    {
    XAttribute planeFilenameAttribute = planeFilenamesElement.Attribute("filename");
    XAttribute planeLinkOnlyAttribute = planeFilenamesElement.Attribute("link");
    // Reset for each planes element, so filename entries always carry set 0 and only link entries
    // read a set number.
    setNumber = 0;
    bool isLinkedFile = false;

    string planeFilenameFromAttribs;
    if (planeFilenameAttribute == null)
        {
        planeFilenameFromAttribs = planeLinkOnlyAttribute.Value;
        try
            {
            // The helper throws FileFormatException only when setNumber is absent. A value that is
            // present but not an integer raises FormatException from Int32.Parse, which this catch
            // does not handle.
            setNumber = _ExtractInt32AttributeValue(planeFilenamesElement, "setNumber");
            }
        catch (FileFormatException ffe)
            {
            BelleRo.Utilities.ExceptionReporter.Reporter.
                HandleException(ffe, BelleRo.Utilities.BaseTypes.ExceptionStatus.DontKnow);
            // Revert back to backwards compatible 'set 0' for bad link attribute.
            }
        isLinkedFile = true;
        }
    else
        {
        planeFilenameFromAttribs = planeFilenameAttribute.Value;
        }


    // Every plane child becomes its own PlaneInfo sharing this element's file name; the writer
    // emits one plane per planes element, but several are accepted here.
    foreach (XElement planeElement in planeFilenamesElement.Elements("plane"))
        {
        int zStep, timeStep, channelStep, stageStep;
        // All four dataset steps are required and must be non-negative. A missing or negative step
        // leaves as FileFormatException. ArgumentException and NullReferenceException are reported
        // and rewrapped as FileFormatException.
        try
            {
            zStep       = _ExtractInt32AttributeValue(planeElement, "zStep");
            timeStep    = _ExtractInt32AttributeValue(planeElement, "timeStep");
            channelStep = _ExtractInt32AttributeValue(planeElement, "channelStep");
            stageStep   = _ExtractInt32AttributeValue(planeElement, "stageStep");

            if (!(zStep >= 0 && timeStep >= 0 && channelStep >= 0 && stageStep >= 0))
                {
                throw new System.IO.FileFormatException
                    ("Error generating plane from info data: bad or missing attributes");
                }
            }
        catch (System.ArgumentException ae)
            {
            BelleRo.Utilities.ExceptionReporter.Reporter.
                HandleException(ae, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
            throw new System.IO.FileFormatException
                	("Error generating plane info from XML data: bad or missing attributes", ae);
            }
        catch (System.NullReferenceException nre)
            {
            BelleRo.Utilities.ExceptionReporter.Reporter.
                HandleException(nre, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
            throw new System.IO.FileFormatException
                ("Error generating plane info from XML data: bad or missing attributes", nre);
            }

        var planeInfoElement = new PlaneInfo();

        planeInfoElement.channelStepInDataset = channelStep;
        planeInfoElement.stageStepInDataset   = stageStep;
        planeInfoElement.timeStepInDataset    = timeStep;
        planeInfoElement.zStepInDataset       = zStep;

        planeInfoElement.usingFilePosition    = false;
        planeInfoElement.fileName = planeFilenameFromAttribs;
        planeInfoElement.isLinkedFile = isLinkedFile;
        // True when the planes entries name different files and false when all share one name. For
        // example, "p0.tif","p1.tif" gives true, and two entries both naming "stack.tif" give
        // false. A single planes element also counts as all-same.
        planeInfoElement.isOnePlanePerFile    = !isAllSameFileName ? true : false;
        planeInfoElement.setNumber = setNumber;

        try
            {
            XAttribute zStepInFileAttribute       = planeElement.Attribute("zStepInFile");
            XAttribute timeStepInFileAttribute    = planeElement.Attribute("timeStepInFile");
            XAttribute channelStepInFileAttribute = planeElement.Attribute("channelStepInFile");
            XAttribute stageStepInFileAttribute   = planeElement.Attribute("stageStepInFile");
            // The in-file position is used only when all four attributes are present; a partial
            // set is ignored, and usingFilePosition stays false.
            if (   zStepInFileAttribute    != null
                && timeStepInFileAttribute != null
                && channelStepInFileAttribute != null
                && stageStepInFileAttribute   != null)
                {
                // Unlike the dataset steps, these values are not checked for sign.
                int zStepInFile  = Int32.Parse(zStepInFileAttribute.Value, CultureInfo.InvariantCulture);
                int timeStepInFile    = Int32.Parse(timeStepInFileAttribute.Value, CultureInfo.InvariantCulture);
                int channelStepInFile = Int32.Parse(channelStepInFileAttribute.Value, CultureInfo.InvariantCulture);
                int stageStepInFile   = Int32.Parse(stageStepInFileAttribute.Value, CultureInfo.InvariantCulture);

                planeInfoElement.usingFilePosition    = true;
                planeInfoElement.zStepInFile          = zStepInFile;
                planeInfoElement.timeStepInFile       = timeStepInFile;
                planeInfoElement.channelStepInFile    = channelStepInFile;
                planeInfoElement.stageStepInFile      = stageStepInFile;
                planeInfoElement.isOnePlanePerFile         = false;
                }
            }
        catch (System.ArgumentException ae)
            {
            BelleRo.Utilities.ExceptionReporter.Reporter.
                HandleException(ae, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
            throw new System.IO.FileFormatException
                ("Error generating plane info from XML data: bad or missing attributes", ae);
            }

        // Planes are added in document order, outer planes element first and then inner plane
        // element.
        planeInfo.Add(planeInfoElement);

        }
    }
}

    #endregion

    #region _ExtractInt32AttributeValue method

/// <summary>
/// Returns the named attribute as an Int32 parsed with the invariant culture. If the attribute is
/// absent, it throws FileFormatException naming it; for example, a missing zStep gives "...bad or
/// missing zStep attribute". A present but malformed value lets FormatException or
/// OverflowException from Int32.Parse propagate.
/// </summary>
static private int _ExtractInt32AttributeValue
(
System.Xml.Linq.XElement planeXmlData,
string attributeName
)
{
XAttribute attribute = planeXmlData.Attribute(attributeName);
if (attribute == null)
    {
    throw new System.IO.FileFormatException(String.Format
			(CultureInfo.InvariantCulture,
               "Error generating plane from info data: bad or missing {0} attribute",
               attributeName));
    }
return Int32.Parse(attribute.Value, CultureInfo.InvariantCulture);
}

    #endregion

#region Private Constructor

private InfoFileIO()
{
}

#endregion

#region Public Methods

/// <summary>
/// Writes the dataset in the layout ReadInfoFile expects, creating the parent directory if needed
/// and overwriting any existing file. InvalidOperationException and ArgumentException are reported
/// and rewrapped as IOException; other exceptions propagate as thrown.
/// </summary>
static public void WriteInfoFile
(
string infoFilePath,
DateTime creationDateTime,
ICollection<ChannelInfo> channelInfo,
ICollection<PlaneInfo> planeInfo,
string measurementsDb
)
{
XmlWriter writer = null;
PlaneInfo eachPlaneInfo = null;
try
    {
    // A bare file name such as "info.xml" has an empty directory part, so no directory is created.
    string infoFileDirectory = Path.GetDirectoryName(infoFilePath);
    if (!string.IsNullOrEmpty(infoFileDirectory) && !Directory.Exists(infoFileDirectory))
        {
        Directory.CreateDirectory(infoFileDirectory);
        }
    // OpenOrCreate followed by SetLength(0) truncates an existing file, so no trailing bytes from
    // a longer earlier file survive. FileShare.Read lets other readers open the file during the
    // write.
    using (FileStream fileStream = new FileStream(infoFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
        {
        fileStream.SetLength(0L);
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        writer = XmlWriter.Create(fileStream, settings);

        if (writer == null)
            {
            throw new System.IO.IOException
                ("WriteInfoFile method could not create an XmlWriter");
            }

        //------------------------------
        // Parent XML root node tag.
        //------------------------------
        writer.WriteStartDocument();
        writer.WriteStartElement(_DatasetTag);
        // The "u" pattern yields yyyy-MM-dd HH:mm:ssZ, with the trailing Z marking UTC; the time
        // is converted to UTC first so the suffix is accurate.
        writer.WriteAttributeString
            ("creationTime",
             // Use sortable DateTimeFormatInfo.UniversalSortableDateTimePattern
             creationDateTime.ToUniversalTime().ToString("u", CultureInfo.InvariantCulture));
        // Keep this in step with the reader's current version, which rejects only files whose
        // major number exceeds its own.
        var infoFileVersion = new Version(1, 1, 0);
        writer.WriteAttributeString
            (_VersionTag,
             infoFileVersion.ToString(3));

        // Written only for a non-empty name; when the element is absent, the reader leaves its
        // measurementsDb argument unchanged.
        if (!string.IsNullOrEmpty(measurementsDb))
            {
            writer.WriteStartElement(_MeasurementsTag);
            writer.WriteAttributeString("database", measurementsDb);
            writer.WriteEndElement();
            }

        //------------------------------
        // Child channel information tags.
        //------------------------------
        writer.WriteStartElement("channels");
        // XmlConvert formats numbers independently of culture, matching the reader's invariant
        // parsing.
        foreach (ChannelInfo eachChannelInfo in channelInfo)
            {
            writer.WriteStartElement("channel");
            writer.WriteAttributeString("step", XmlConvert.ToString(eachChannelInfo.step));
            writer.WriteAttributeString("value", eachChannelInfo.name);
            writer.WriteAttributeString("wavelength", XmlConvert.ToString(eachChannelInfo.wavelength));
            writer.WriteAttributeString("pixelWidth", XmlConvert.ToString(eachChannelInfo.pixelWidth));
            writer.WriteAttributeString("pixelHeight", XmlConvert.ToString(eachChannelInfo.pixelHeight));
            writer.WriteAttributeString("bitDepth", XmlConvert.ToString(eachChannelInfo.bitDepth));
            writer.WriteEndElement();
            }
        writer.WriteEndElement();

        //------------------------------
        // Child plane information tags.
        //------------------------------
        if (planeInfo.Count > 0)
            {
                // Track number of plane elements.
            int setNumber = 0;
            // Each PlaneInfo gets its own planes element holding one plane, so the reader's
            // all-same-name check compares one file name per plane.
            foreach (PlaneInfo eachPlanePosition in planeInfo)
                {
                eachPlaneInfo = eachPlanePosition;

                writer.WriteStartElement("planes");
                // Writes exactly one of link or filename, which is the pairing the reader
                // requires.
                if (eachPlaneInfo.isLinkedFile)
                    {
                    writer.WriteAttributeString("link", eachPlaneInfo.fileName);
                    writer.WriteAttributeString("setNumber", XmlConvert.ToString(eachPlaneInfo.setNumber));
                    }else
                    {
                    writer.WriteAttributeString("filename", eachPlaneInfo.fileName);
                    }

                writer.WriteStartElement("plane");
                writer.WriteAttributeString("zStep",       XmlConvert.ToString(eachPlanePosition.zStepInDataset));
                // zPosition and timePosition are always 0 and are not read back by ReadInfoFile.
                writer.WriteAttributeString("zPosition",   XmlConvert.ToString(0));
                writer.WriteAttributeString("timeStep",    XmlConvert.ToString(eachPlaneInfo.timeStepInDataset));
                writer.WriteAttributeString("timePosition",XmlConvert.ToString(0));
                writer.WriteAttributeString("channelStep",XmlConvert.ToString(eachPlaneInfo.channelStepInDataset));
                writer.WriteAttributeString("stageStep",  XmlConvert.ToString(eachPlaneInfo.stageStepInDataset));
                // All four in-file steps are written together, because the reader restores the
                // file position only when every one of them is present.
                if (eachPlaneInfo.usingFilePosition)
                    {
                    writer.WriteAttributeString("zStepInFile",        XmlConvert.ToString(eachPlaneInfo.zStepInFile));
                    writer.WriteAttributeString("timeStepInFile",     XmlConvert.ToString(eachPlaneInfo.timeStepInFile));
                    writer.WriteAttributeString("channelStepInFile",  XmlConvert.ToString(eachPlaneInfo.channelStepInFile));
                    writer.WriteAttributeString("stageStepInFile",    XmlConvert.ToString(eachPlaneInfo.stageStepInFile));
                    }
                writer.WriteEndElement();
                writer.WriteEndElement();
                setNumber++;
                }
            }

        // Closes the dataset root opened at the start of the document.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Close();
        fileStream.Close();
        }
    }
catch (InvalidOperationException ioe)
    {
    // Reported before rewrapping, so callers see only IOException for this failure.
    BelleRo.Utilities.ExceptionReporter.Reporter.
        HandleException(ioe, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
    throw new System.IO.IOException
        ("WriteInfoFile failed due to InvalidOperationException", ioe);
    }
catch (ArgumentException ae)
    {
    BelleRo.Utilities.ExceptionReporter.Reporter.
        HandleException(ae, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
    throw new System.IO.IOException
        ("WriteInfoFile failed due to ArgumentException", ae);
    }
}

    /// <summary>
    /// Clears the two collections, loads the file, and fills in the creation time, channels, planes
    /// and measurements database. The creation time falls back to the current local time when the
    /// attribute is absent.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#")]
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#")]
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "3#")]
    [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "4#")]
static public void ReadInfoFile
(
string infoFilePath,
ref DateTime creationDateTime,
ref ICollection<ChannelInfo> channelInfo,
ref ICollection<PlaneInfo> planeInfo,
ref string measurementsDb
)
{
    XElement element         = null;
    Version infoFileVersion  = null;
    System.IO.IOException ioe = null;
    System.ArgumentException ae = null;
    System.FormatException fe = null;
    System.OverflowException oe = null;
infoFileVersion = null;

// Checked before the collections are cleared, so a null path leaves them untouched.
if (infoFilePath == null)
    {
    throw new System.ArgumentNullException("infoFilePath");
    }

// Cleared up front, so any later failure leaves the collections empty or partly filled.
channelInfo.Clear();
planeInfo.Clear();

try
    {
    creationDateTime = System.DateTime.Now;
    XmlReaderSettings readerSettings = new XmlReaderSettings();
    // A document containing a DTD fails to load with XmlException, and with no resolver no
    // external resources are fetched. XmlException is not caught here.
    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
    readerSettings.XmlResolver = null;
    using (XmlReader reader = XmlReader.Create(infoFilePath, readerSettings))
        {
        element = XElement.Load(reader);
        }
    }
catch (System.IO.IOException eioe)
    {
    // Open failures such as a missing file are reported and rewrapped as FileLoadException
    // carrying the path.
    ioe = eioe;
    BelleRo.Utilities.ExceptionReporter.Reporter.
        HandleException(ioe, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
    throw new System.IO.FileLoadException("Info file could not be opened: " + infoFilePath, ioe);
    }

// The root name is compared case-insensitively, so "Dataset" is accepted as well as "dataset".
if (0 != String.Compare(_DatasetTag, element.Name.LocalName, StringComparison.OrdinalIgnoreCase))
    {
    throw new System.IO.FileLoadException("Info file format error: no " +
        _DatasetTag + " tag");
    }

XAttribute creationTimeAttribute = element.Attribute("creationTime");
// An unparsable value throws FormatException, which is not caught here.
if (creationTimeAttribute != null)
    {
    creationDateTime = DateTime.Parse (creationTimeAttribute.Value,
			CultureInfo.InvariantCulture);
    }

XAttribute versionAttribute = element.Attribute(_VersionTag);
infoFileVersion = null;
if (versionAttribute != null)
    {
    try
        {
        // Version needs two to four components: "1" throws ArgumentException, "1.x" throws
        // FormatException, and an oversized part throws OverflowException. Each is rewrapped as
        // FileFormatException.
        infoFileVersion = new Version(versionAttribute.Value);
        }
    catch (ArgumentException ex)
        {
        ae = ex;
        BelleRo.Utilities.ExceptionReporter.Reporter.
            HandleException(ae, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
        throw new System.IO.FileFormatException
            ("Info file format error: Incorrect version format", ae);
        }
    catch (FormatException ex)
        {
        fe = ex;
        BelleRo.Utilities.ExceptionReporter.Reporter.
            HandleException(fe, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
        throw new System.IO.FileFormatException
            ("Info file format error: Incorrect version format", fe);
        }
    catch (OverflowException ex)
        {
        oe = ex;
        BelleRo.Utilities.ExceptionReporter.Reporter.
            HandleException(oe, BelleRo.Utilities.BaseTypes.ExceptionStatus.ExceptionCaught);
        throw new System.IO.FileFormatException
            ("Info file format error: Incorrect version format", oe);
        }
    var currentVersion = new Version(1, 1, 0);
    // Only the major number is compared: "1.5.0" is accepted and "2.0.0" is rejected with a
    // message naming 2. A file without a version attribute skips this check.
    if (infoFileVersion.Major > currentVersion.Major)
        {
        throw new System.IO.FileFormatException(String.Format(CultureInfo.InvariantCulture, "Info file format error: unable to read version {0}", infoFileVersion.Major));
        }
    }

// Channels are parsed before planes; both parsers append to the collections cleared above.
_ConfigureChannelInfoFromXml(element, ref channelInfo);
_ConfigurePlaneInfoFromXml(element, ref planeInfo);

// The measurements element is optional, but if it is present it must carry a database attribute.
XElement measurementsElement = element.Element(_MeasurementsTag);
if (measurementsElement != null)
{
XAttribute dbAttribute = measurementsElement.Attribute("database");
if (dbAttribute != null)
{
    measurementsDb = (string)dbAttribute;
}
else
{
    throw new System.IO.FileFormatException("Info file format error: Incorrect measurements format");
}
}
}    // ReadInfoFile

#endregion

#region Instance Fields

/// <summary>
/// Tag names shared by the writer and the reader, so both sides agree on the layout.
/// </summary>
static private String _DatasetTag    = "dataset";
static private String _VersionTag    = "version";
static private String _MeasurementsTag = "measurements";
#endregion
}     // Class InfoFileIO
#endregion    // InfoFileIO

    }
