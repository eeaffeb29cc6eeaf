/*
 * Converts note content, stored as UTF-8 XML describing movable controls, into legacy XML elements
 * in the stored control order. Formula controls are decoded from Base64 XML into name,
 * description, formula string and result. Image controls are skipped. Every other control goes
 * through rich-text extraction. The two-argument overload builds a named noteSection for
 * standalone notes. The one-argument overload builds the groupSummary used by group sections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows.Documents;
using System.Xml.Linq;
using GALRARIX.MovableControls;
using GALRARIX.MovableControls.ViewModel;
using SoftMaxPro.Utilities;
using SoftMaxPro.ViewController.SerializationModel;
using SoftMaxPro.ViewController.ViewModel;

namespace SoftMaxPro.ViewController
{
    internal class SerializeNoteSectionFormat5 : SerializableNoteSection
    {       
        /// <summary>
        /// Adds a summary element for every control before checking its type. As a result, an image
        /// control leaves an empty summary and a text control always adds a textData element, even
        /// an empty one. Formula fields are placed directly inside the summary, not wrapped in
        /// formulaData.
        /// </summary>
        public static XElement ExportDataAsXml(byte[] notesContent)
        {
            XElement xElementNoteSection = new XElement("groupSummary");

            string xml = Encoding.UTF8.GetString(notesContent);
            Collection<ContentControlInfo> controlItemInfoHeaderList =
                MovableObjectContainerXmlGenerator.ParseXmlString(xml);
            foreach (ContentControlInfo childControlInfo in controlItemInfoHeaderList)
            {
                XElement xElementSummary = new XElement("summary");
                xElementNoteSection.Add(xElementSummary);
                // Type.GetType returns null for a name it cannot resolve. Such a control matches
                // neither type test and is treated as text, which yields an empty textData unless
                // the child turns out to be rich text.
                if (Type.GetType(childControlInfo.Name) == typeof(MovableFormulaViewModel))
                {
                    var xElementFormulaDescriptionList =
                        ExportFormulaDetailsInXmlFormatList(childControlInfo);
                    foreach (XElement xElementSummaryFormula in xElementFormulaDescriptionList)
                    {
                        xElementSummary.Add(xElementSummaryFormula);
                    }
                }
                else if (Type.GetType(childControlInfo.Name) != typeof(MovableSectionImageViewModel))
                {
                    xElementSummary.Add(ExportTextInXmlFormat(childControlInfo));
                }
            }

            return xElementNoteSection;
        }

        /// <summary>
        /// Unlike the summary form, this form leaves out text controls whose extracted text is
        /// empty, so noteData may contain only formula entries or nothing at all.
        /// </summary>
        public static XElement ExportDataAsXml(byte[] notesContent, string noteSectionName)
        {
            XElement xElementNoteSection = new XElement("noteSection");

            xElementNoteSection.Add(new XElement("noteSectionName", noteSectionName));
            XElement xElementNoteData = new XElement("noteData");
            xElementNoteSection.Add(xElementNoteData);

            string xml = Encoding.UTF8.GetString(notesContent);
            Collection<ContentControlInfo> controlItemInfoHeaderList =
                MovableObjectContainerXmlGenerator.ParseXmlString(xml);
            foreach (ContentControlInfo childControlInfo in controlItemInfoHeaderList)
            {
                if (Type.GetType(childControlInfo.Name) == typeof(MovableFormulaViewModel))
                {
                    xElementNoteData.Add(ExportFormulaDetailsInXmlFormat(childControlInfo));
                }
                else if (Type.GetType(childControlInfo.Name) != typeof(MovableSectionImageViewModel))
                {
                    // The first conversion only tests for text; a fresh element is built again for
                    // adding.
                    string temp = ExportTextInXmlFormat(childControlInfo).Value;
                    if (!string.IsNullOrEmpty(temp))
                    {
                        xElementNoteData.Add(ExportTextInXmlFormat(childControlInfo));
                    }
                }
            }
            return xElementNoteSection;
        }

        /// <summary>
        /// Builds a temporary container view model only to turn the stored control info into a
        /// child view model. If the child is not rich text, or its Base64 content decodes to no
        /// bytes, an empty textData is returned. Otherwise the XamlPackage bytes are loaded into a
        /// new FlowDocument and its plain text is taken.
        /// </summary>
        private static XElement ExportTextInXmlFormat(ContentControlInfo childControlInfo)
        {
            XElement xElementTextData = new XElement("textData");
            var parentViewModel = new MovableObjectContainerViewModel();
            var child = (parentViewModel.GetChild(childControlInfo)) as MovableRichTextControlViewModel;
            if (child == null) return xElementTextData;

            byte[] value = Convert.FromBase64String(child.Content);
            if (value.Length == 0) return xElementTextData;

            
            #pragma warning disable 612, 618
            FlowDocument document = new FlowDocument();            
            TextRange richTextBoxRange = new TextRange(document.ContentStart, document.ContentEnd);

            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(value, 0, value.Length);
                richTextBoxRange.Load(ms, System.Windows.DataFormats.XamlPackage);
                var result = richTextBoxRange.Text;

            #pragma warning restore 612, 618

                
                // Only one trailing CRLF is removed, using a culture-sensitive comparison. For
                // example, "Line1\r\n\r\n" becomes "Line1\r\n".
                string text = result.EndsWith("\r\n", StringComparison.CurrentCulture) ?
                               result.Remove(result.Length - "\r\n".Length, "\r\n".Length) :
                               result;
                xElementTextData.Value = text.ExchangeCrLfXmlChars();
                return xElementTextData;
            }
        }

        /// <summary>
        /// The control content is Base64 of UTF-8 XML. The root's name, description and
        /// formulastring attributes and its FormulaResult child become formulaName, formulaDesc,
        /// formulaStr and formulaVal. XElement.Parse throws on malformed XML, and missing items
        /// yield null.
        /// </summary>
        private static XElement ExportFormulaDetailsInXmlFormat(ContentControlInfo childControlInfo)
        {
            string ouputformula = System.Text.Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(childControlInfo.Content));
            XElement xformula = XElement.Parse(ouputformula);

            XElement xElement = new XElement("formulaData");
            var name = xformula.Attribute("name")?.Value;
            xElement.Add(new XElement("formulaName", name));
            var description = xformula.Attribute("description")?.Value;
            xElement.Add(new XElement("formulaDesc", description.ExchangeCrLfXmlChars()));
            var formulaString = xformula.Attribute("formulastring")?.Value;
            xElement.Add(new XElement("formulaStr", formulaString.ExchangeCrLfXmlChars()));
            var formulaOutput = xformula.Element("FormulaResult")?.Value;
            xElement.Add(new XElement("formulaVal", formulaOutput.ExchangeCrLfXmlChars()));                                

            return xElement;
        }

        /// <summary>
        /// Produces the same four elements as ExportFormulaDetailsInXmlFormat, but returns them as
        /// a list so the caller can place them straight into a summary.
        /// </summary>
        private static List<XElement> ExportFormulaDetailsInXmlFormatList(ContentControlInfo childControlInfo)
        {
            List<XElement> elements = new List<XElement>();
            string ouputformula = System.Text.Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(childControlInfo.Content));
            XElement xformula = XElement.Parse(ouputformula);            

            var name = xformula.Attribute("name")?.Value;
            elements.Add(new XElement("formulaName", name));
            var description = xformula.Attribute("description")?.Value;
            elements.Add(new XElement("formulaDesc", description.ExchangeCrLfXmlChars()));
            var formulaString = xformula.Attribute("formulastring")?.Value;
            elements.Add(new XElement("formulaStr", formulaString.ExchangeCrLfXmlChars()));
            var formulaOutput = xformula.Element("FormulaResult")?.Value;
            elements.Add(new XElement("formulaVal", formulaOutput.ExchangeCrLfXmlChars()));
            return elements;
        }        
    }
}
