using GALRARIX.MovableControls;
using SoftMaxPro.DataPersistence;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Xml.Linq;
using GALRARIX.MovableControls.ViewModel;
using SoftMaxPro.ViewController.Properties;
using System.Globalization;

namespace SoftMaxPro.ViewController.SerializationModel
{
    /// <summary>
    /// Moves note section content to and from its stored form, and exports formulas and text from
    /// the stored note bytes.
    /// </summary>
    public class SerializableNoteSection
    {
        /// <summary>
        /// Serializes note section to serializable section data
        /// </summary>
        /// <param name="section"></param>
        /// <param name="data"></param>
        public static void CopyToSerializableProperties(SummaryContainerSection section, SerializableNoteSectionData data)
        {
            // The data keeps a reference to the live section, on both save and load.
            data.NoteSection = section;
            SerializableBaseSection.CopyToSerializableProperties(section, data);
            // Note content is pushed from the UI into the view model first, unless an autosave has
            // already pushed it, so that current content is stored.
            if (section.NotesUI != null && !section.IsNoteContentPushedForAutoSave)
            {
                section.NotesUI.PushNotesContentToViewModel();
            }
            data.NotesContent = section.NotesContent;
            data.HasData = section.HasData;
            data.RecalculatePositionsOnLoad = section.RecalculatePositionsOnLoad;
        }

        /// <summary>
        /// Serializable data properties are set for summary container section here
        /// </summary>
        /// <param name="data"></param>
        /// <param name="noteSection"></param>
        public static void CopyFromDeserializedProperties(SerializableNoteSectionData data, SummaryContainerSection noteSection)
        {
            // The stored data is linked back to the section it was loaded into.
            data.NoteSection = noteSection;
            SerializableBaseSection.CopyFromDeserializedProperties(data, noteSection);
            noteSection.NotesContent = data.NotesContent;
            noteSection.RecalculatePositionsOnLoad = data.RecalculatePositionsOnLoad;
        }

        /// <summary>
        /// Exports Note Section content data to a string
        /// </summary>
        /// <param name="notesContent">Notes Content which contains note section and formulas</param>
        public static string ExportDataAsPlateAndTimeFormat(byte[] notesContent)
        {
            // Each line is either a tab-separated formula or one text block; images are skipped.
            StringBuilder noteSectionData = new StringBuilder();
            //Get a string from bytes
            string xmlData = Encoding.UTF8.GetString(notesContent);
            //Parse XML url conversions
            Collection<ContentControlInfo> contentControlInfoCollection = MovableObjectContainerXmlGenerator.ParseXmlString(xmlData);

            foreach (ContentControlInfo childControlInfo in contentControlInfoCollection)
            {
                // The control name is used as a type name, and a name that Type.GetType cannot
                // resolve returns null. Such an entry is not a formula and is handled as text.
                if (Type.GetType(childControlInfo.Name) == typeof(MovableFormulaViewModel)) //Case of formula
                {
                    ExportFormulaDetailsFromNoteSectionData(childControlInfo, noteSectionData);
                }
                else if (Type.GetType(childControlInfo.Name) != typeof(MovableSectionImageViewModel))//Case of text
                {
                   ExportTextFromNoteSectionData(childControlInfo, noteSectionData); 
                }                
            }
            return noteSectionData.ToString();
        }

        private static void ExportTextFromNoteSectionData(ContentControlInfo childControlInfo, StringBuilder noteSectionData)
        {            
            MovableObjectContainerViewModel container = new MovableObjectContainerViewModel();
            MovableControlViewModel viewModel = container.GetChild(childControlInfo);
            // Only rich-text controls produce output; any other kind of child adds nothing.
            if (viewModel != null && viewModel.GetType() == typeof(MovableRichTextControlViewModel))
            {
                byte[] contentInBytes = Convert.FromBase64String((viewModel as MovableRichTextControlViewModel).Content);
                // Empty content adds nothing, not even a blank line.
                if (contentInBytes.Length > 0)
                {                        
                    FlowDocument flowDocument = new FlowDocument();
                    TextRange fdTextRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
                    using (MemoryStream fdMemoryStream = new MemoryStream())
                    {
                        fdMemoryStream.Write(contentInBytes, 0, contentInBytes.Length);
                        fdTextRange.Load(fdMemoryStream, DataFormats.XamlPackage);
                    }

                    // One trailing newline is removed from the text, because AppendLine adds its
                    // own line break.
                    string exportString = (fdTextRange.Text.EndsWith(Environment.NewLine, StringComparison.CurrentCulture))
                                     ? fdTextRange.Text.Remove(fdTextRange.Text.Length - Environment.NewLine.Length,
                                                               Environment.NewLine.Length) : fdTextRange.Text;
                    noteSectionData.AppendLine(exportString);
                }                                                
            }
        }

        internal static void ExportFormulaDetailsFromNoteSectionData(ContentControlInfo childControlInfo, 
            StringBuilder noteSectionData)
        {
            //Decoding byte array to string
            string decodedString = Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(childControlInfo.Content));

            XElement childNode = XElement.Parse(decodedString);
            // Columns are name, description, result, formula string, precision and notation. The
            // result's line feeds become spaces so that each formula stays on one line.
            noteSectionData.Append(childNode.Attribute("name").Value);
            noteSectionData.Append("\t");
            noteSectionData.Append(childNode.Attribute("description").Value);
            noteSectionData.Append("\t");
            noteSectionData.Append(childNode.Element("FormulaResult").Value.Replace('\n', ' '));
            noteSectionData.Append("\t");
            noteSectionData.Append(childNode.Attribute("formulastring").Value);
            noteSectionData.Append("\t");

            // When both the decimal-place and the significant-figure flags are true, both texts
            // are written into the same column.
            if (childNode.Element("UseDecimalPlaces").Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                noteSectionData.Append(
                    string.Format(CultureInfo.CurrentCulture, 
                     Resources.DecimalFormat, childNode.Element("NumDecimalPlaces").Value));
            if (childNode.Element("UseSigFigs").Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                noteSectionData.Append(
                    string.Format(CultureInfo.CurrentCulture, 
                    Resources.SignificantFormat, childNode.Element("NumSigFigs").Value));

            noteSectionData.Append("\t");
            noteSectionData.Append((childNode.Element("UseScientificNotation").Value.Equals("true", 
                                     StringComparison.OrdinalIgnoreCase)) ?
                                     Resources.ScientificNotationString : Resources.NumericNotationString);

            // Each formula line ends with a space before the line break.
            noteSectionData.AppendLine(" ");
        }

        /// <summary>
        /// Exports Note Section content and its associated metadata as xml (an element)
        ///     Export of a textcontrol is in CDATA
        /// </summary>
        /// <param name="notesContent">Notes Content which contains note section and formulas</param>
        /// <param name="useNameAsXmlTagName">if this is true the strings in notesContent will be exported with the string 
        /// value used as a value in an XML tag's opening and closing strings. Example if one of the string in the notesContent 
        /// is "text1" it will be exported as <text1> ... </text1></param>
        public static XElement ExportDataAsXml(byte[] notesContent, bool useNameAsXmlTagName)
        {
            // Child elements are added in the same order as the controls in the stored note
            // content.
            XElement noteSectionData = new XElement("NoteSection");
            //Get a string from bytes
            string xmlData = Encoding.UTF8.GetString(notesContent);
            //Parse XML url conversions
            Collection<ContentControlInfo> contentControlInfoCollection =
                MovableObjectContainerXmlGenerator.ParseXmlString(xmlData);

            foreach (ContentControlInfo childControlInfo in contentControlInfoCollection)
            {
                if (Type.GetType(childControlInfo.Name) == typeof(MovableFormulaViewModel)) //Case of formula
                {
                    noteSectionData.Add(ExportFormulaDetailsInXmlFormat(childControlInfo, useNameAsXmlTagName));
                }
                else if (Type.GetType(childControlInfo.Name) != typeof(MovableSectionImageViewModel))//Case of text
                {
                    noteSectionData.Add(ExportTextInXmlFormat(childControlInfo)); 
                }
            }
            return noteSectionData;
        }

        /// <summary>
        /// adds metadata associated with NoteSection metadata 'element'
        /// currently just adds formula names and values - as the only meta data for note section
        /// </summary>
        public static void ExportDataAsMetadata(byte[] notesContent, XElement metadataElement)
        {
            //Get a string from bytes
            string xmlData = Encoding.UTF8.GetString(notesContent);
            //Parse XML
            Collection<ContentControlInfo> contentControlInfoCollection =
                MovableObjectContainerXmlGenerator.ParseXmlString(xmlData);

            foreach (ContentControlInfo childControlInfo in contentControlInfoCollection)
            {
                // Only formulas add metadata. A formula without a name or a result is also
                // skipped.
                if (Type.GetType(childControlInfo.Name) != typeof(MovableFormulaViewModel)) // to ignore non-formulas
                    continue;

                //Decoding byte array to string
                string decodedString = Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(childControlInfo.Content));
                XElement formula = XElement.Parse(decodedString);

                // Invalid XML characters are removed because the formula name is used as the
                // element name.
                string formulaName = formula.Attribute("name")?.Value.RemoveInvalidXmlChars();// to make sure the name is ok as an xml tag

                string value = formula.Element("FormulaResult")?.Value.Replace('\n', ' ');// value is like 1.5 or -- etc                    

                if (formulaName == null || value == null) // to ignore non-formulas
                    continue;

                // Two formulas with the same name add two elements that share one tag.
                XElement formulaElement = new XElement(formulaName) { Value = value };
                metadataElement.Add(formulaElement);
            }
        }

        private static XElement ExportFormulaDetailsInXmlFormat(ContentControlInfo childControlInfo, bool useNameAsXmlTagName)
        {
            //Decoding byte array to string
            string decodedString = Encoding.GetEncoding("utf-8")
                .GetString(Convert.FromBase64String(childControlInfo.Content));

            XElement noteSectionChildWithFormula = XElement.Parse(decodedString);

            XElement formula = new XElement("Formula");

            // This following if-else basically just adds either : <Formula Name=“LLOQ”> ... </Formula>
            //  OR                                           : <LLOQ> ... </LLOQ> (i.e. the name as the tag)
            // the reason for doing this is we want to export LLQO/LOD outside of the note section

            string rawFormulaName = noteSectionChildWithFormula.Attribute("name")?.Value;
            // With useNameAsXmlTagName set, the cleaned formula name becomes the tag; otherwise
            // the tag stays "Formula" and the raw name is kept as an attribute.
            if (useNameAsXmlTagName)
                formula.Name = rawFormulaName.RemoveInvalidXmlChars();
            else
                formula.Add(new XAttribute("Name", rawFormulaName));

            string description = noteSectionChildWithFormula.Attribute("description")?.Value; //formula description EC50 etc...
            //No need to strip off the description when it is null - as the constructor to XElement takes care of this properly
            formula.Add(new XElement("Description", description));

            string comments = noteSectionChildWithFormula.Attribute("comments")?.Value;
            formula.Add(new XElement("Comments", comments));

            string value = noteSectionChildWithFormula.Element("FormulaResult")?.Value.Replace('\n', ' ');
            formula.Add(new XElement("Value", value));

            string formulastring = noteSectionChildWithFormula.Attribute("formulastring")?.Value; //formula text
            formula.Add(new XElement("FormulaString", formulastring));

            // This element is read without a null check, so a formula that lacks it throws here.
            string notation = noteSectionChildWithFormula.Element("UseScientificNotation").Value.Equals("true", StringComparison.OrdinalIgnoreCase) ?
                "Scientific" : "Numeric";
            formula.Add(new XAttribute("Notation", notation));

            // Both precision blocks add the same attribute names, so if both flags are true, the
            // second Add throws for a duplicate attribute.
            if (noteSectionChildWithFormula.Element("UseDecimalPlaces").Value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                string precision = noteSectionChildWithFormula.Element("NumDecimalPlaces")?.Value;
                formula.Add(new XAttribute("PrecisionType", "Decimal Places"));
                formula.Add(new XAttribute("Precision", precision));
            }

            if (noteSectionChildWithFormula.Element("UseSigFigs").Value.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                string precision = noteSectionChildWithFormula.Element("NumSigFigs")?.Value;
                formula.Add(new XAttribute("PrecisionType", "Significant Figures"));
                formula.Add(new XAttribute("Precision", precision));
            }
            return formula;
        }

        /// <summary>
        /// Serializes Textcontrol in an "Text" XML tag
        /// </summary>        
        private static XElement ExportTextInXmlFormat(ContentControlInfo childControlInfo)
        {
            XElement textElement = new XElement("Text");
            MovableObjectContainerViewModel container = new MovableObjectContainerViewModel();
            MovableRichTextControlViewModel viewModel = container.GetChild(childControlInfo) as MovableRichTextControlViewModel;
            // Anything other than a rich-text control gives an empty Text element.
            if (viewModel == null)
            {
                return textElement;
            }

            byte[] contentInBytes = Convert.FromBase64String(viewModel.Content);
            if (contentInBytes.Length == 0)
            {
                return textElement;
            }

            FlowDocument flowDocument = new FlowDocument();
            TextRange fdTextRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
            using (MemoryStream fdMemoryStream = new MemoryStream())
            {
                fdMemoryStream.Write(contentInBytes, 0, contentInBytes.Length);
                fdTextRange.Load(fdMemoryStream, DataFormats.XamlPackage);
            }

            // As in the plain-text export, one trailing newline is removed.
            string exportString = (fdTextRange.Text.EndsWith(Environment.NewLine, StringComparison.CurrentCulture))
                                        ? fdTextRange.Text.Remove(fdTextRange.Text.Length - Environment.NewLine.Length,
                                                                   Environment.NewLine.Length) : fdTextRange.Text;
            textElement.Value = exportString;
            return textElement;
        }
    }
}
