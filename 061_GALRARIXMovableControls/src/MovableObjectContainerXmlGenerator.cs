using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using GALRARIX.MovableControls.ViewModel;
using System.Globalization;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// used during serialization and deserialization process of movable objects
    /// </summary>
    public class MovableObjectContainerXmlGenerator
    {
        private const string Controls = "controls";
        private const string Control = "control";
        private const string ControlType = "type";
        private const string ControlLeft = "left";
        private const string ControlTop = "top";
        private const string ControlWidth = "width";
        private const string ControlContent = "content";
        private const string ControlFormatting = "formatting";
        private const string ControlIsCustomWidthApplied = "customWidth";

        /// <summary>
        /// This method will be called when we are saving a note section which is un modified in version 4.9.1, as movables don't have
        /// serialized content in 4.9.1 and to complete will create a new xml with content as needed.
        /// </summary>
        public static string GenerateXmlString(string content)
        {
            // Wraps plain text in a single rich text block so an older note section gets the same
            // XML shape as newer ones.
            byte[] controlContent = RichTextBoxByteConverter.ToByteArray(RichTextBoxByteConverter.StringToRichTextBox(content));
            // Placed at 0,0 with width 600 and no custom width flag.
            ContentControlInfo control = new ContentControlInfo(MovableRichTextControlViewModel.TypeString, 0, 0, 600,
                0, Convert.ToBase64String(controlContent), false);
            Collection<ContentControlInfo> movableControls = new Collection<ContentControlInfo>() { control };
            return MovableObjectContainerXmlGenerator.GenerateXmlString(movableControls);
        }

        /// <summary>
        /// This method will be called after completing the save content of a form.
        /// </summary>
        /// <param name="contentControls">content controls string</param>
        public static string GenerateXmlString(Collection<ContentControlInfo> contentControls)
        {
            XElement controls = new XElement(Controls);
            foreach (ContentControlInfo control in contentControls)
            {
                controls.Add(GenerateXElement(control));
            }

            // An empty collection produces a bare controls element with no children.
            return controls.ToString();
        }

        /// <summary>
        /// This method will be called during deserialization process of movable objects.
        /// </summary>
        public static Collection<ContentControlInfo> ParseXmlString(string xml)
        {
            Collection<ContentControlInfo> CollectionOfControls;

            CollectionOfControls = new Collection<ContentControlInfo>();

            XElement root = XElement.Parse(xml);
            // Every child element is treated as a control; type, left, top, width and content must
            // be present or a NullReferenceException is thrown.
            foreach (XElement element in root.Elements())
            {
                string name = element.Attribute(ControlType).Value;

                // Unparsable coordinates become NaN rather than failing the whole load.
                double left = ParseElementValue(element.Element(ControlLeft).Value);

                double top = ParseElementValue(element.Element(ControlTop).Value);

                double width = ParseElementValue(element.Element(ControlWidth).Value);

                // Older XML without customWidth is read as false.
                bool isCustomWidthApplied = element.Element(ControlIsCustomWidthApplied) != null ? bool.Parse(element.Element(ControlIsCustomWidthApplied).Value) : false;

                string formatting = string.Empty;
                if (element.Element(ControlFormatting) != null)
                {
                    formatting = element.Element(ControlFormatting).Value;
                }
                string content = element.Element(ControlContent).Value;

                //we do not support height yet so we pass 0
                ContentControlInfo contentControlInfo = new ContentControlInfo(name, left, top, width, 0, content, isCustomWidthApplied);
                if (!string.IsNullOrEmpty(formatting))
                {
                    contentControlInfo.Formatting = formatting;
                }
                CollectionOfControls.Add(contentControlInfo);
            }
            return CollectionOfControls;
        }

        private static double ParseElementValue(string s)
        {
            double judgement;

            // Invariant culture matches XElement's own number formatting, so "12.5" reads back the
            // same under any locale.
            if (!Double.TryParse(s,
                    NumberStyles.Float,
                    CultureInfo.InvariantCulture,
                    out judgement))
                return Double.NaN;

            return judgement;
        }

        /// <summary>
        /// This will convert a content control data to the xelement format as to store it to the xml format
        /// </summary>
        private static XElement GenerateXElement(ContentControlInfo contentControl)
        {
            // Element order here does not matter to ParseXmlString, which looks elements up by
            // name.
            return new XElement(Control,
                                new XAttribute(ControlType, contentControl.Name),
                                new XElement(ControlLeft, contentControl.Left),
                                new XElement(ControlTop, contentControl.Top),
                                new XElement(ControlWidth, contentControl.Width),
                                new XElement(ControlFormatting, contentControl.Formatting),
                                new XElement(ControlContent, contentControl.Content),
                                new XElement(ControlIsCustomWidthApplied, contentControl.IsCustomWidthApplied));
        }
    }
}
