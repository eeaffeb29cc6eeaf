/*
 * Checks that canvas boxes survive a round trip through the XML generator and parser, that XML
 * lacking newer fields still loads with defaults, and that a formula is packed as Base64 of UTF-8
 * XML.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Xml.Linq;
using GALRARIX.MovableControls;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Saving and loading the boxes of a note section's canvas as XML.
    /// </summary>
    public class MovableControlsTests
    {
        [Fact]
        public void GenerateAndParseXmlString_RoundTripsEveryBox()
        {
            // The last constructor argument is the custom-width flag; the image box leaves
            // Formatting unset.
            var image = new ContentControlInfo("GALRARIX.MovableControls.ViewModel.MovableImageControlViewModel", 12.5, 40, 220, 0, "iVBORw0KGgo=", true);
            var text = new ContentControlInfo("GALRARIX.MovableControls.ViewModel.MovableRichTextControlViewModel", 0, 300.25, 600, 0, "e1xydGYxfQ==", false)
            {
                Formatting = "bold"
            };

            string xml = MovableObjectContainerXmlGenerator.GenerateXmlString(new Collection<ContentControlInfo> { image, text });
            Collection<ContentControlInfo> loaded = MovableObjectContainerXmlGenerator.ParseXmlString(xml);

            Assert.Equal(2, loaded.Count);
            Assert.Equal(image.Name, loaded[0].Name);
            Assert.Equal(12.5, loaded[0].Left);
            Assert.Equal(220, loaded[0].Width);
            Assert.Equal("iVBORw0KGgo=", loaded[0].Content);
            Assert.True(loaded[0].IsCustomWidthApplied);
            // Unset formatting comes back as an empty string rather than null.
            Assert.Equal(string.Empty, loaded[0].Formatting);
            Assert.Equal(300.25, loaded[1].Top);
            Assert.Equal("bold", loaded[1].Formatting);
            Assert.False(loaded[1].IsCustomWidthApplied);
        }

        [Fact]
        public void ParseXmlString_OlderXml_ReadsBadCoordinatesAsNaNAndNoCustomWidth()
        {
            // This XML has no custom-width or formatting element and a left value that is not a
            // number.
            const string xml = "<controls><control type=\"T\"><left>n/a</left><top>5</top><width>100</width><content>abc</content></control></controls>";

            ContentControlInfo loaded = Assert.Single(MovableObjectContainerXmlGenerator.ParseXmlString(xml));

            // An unparseable coordinate loads as NaN instead of failing the whole parse.
            Assert.True(double.IsNaN(loaded.Left));
            Assert.Equal(5, loaded.Top);
            // Missing elements fall back to false and empty formatting.
            Assert.False(loaded.IsCustomWidthApplied);
            Assert.Equal(string.Empty, loaded.Formatting);
        }

        [Fact]
        public void GetFormulaAsSerializableContent_GivesBase64XmlWithControlCharactersReplaced()
        {
            string content = SerializableFormulaDataGenerator.GetFormulaAsSerializableContent(
                "Mean\u0001", "desc", null, true, "Average(!Lm1)",
                false, 3, true, 2, false, true, "0.123", "Bold", "Normal", "Arial", "#FF000000", "", 12.0);

            // The content is Base64 text whose bytes are UTF-8 XML with a single root element.
            XElement formula = XElement.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(content)));

            // The control character U+0001 in the name is replaced by X, as XML 1.0 does not allow
            // that character.
            Assert.Equal("MeanX", formula.Attribute("name").Value);
            // The null comments argument becomes an empty attribute.
            Assert.Equal(string.Empty, formula.Attribute("comments").Value);
            // The attribute is named false as the generator writes it; here it holds true.
            Assert.Equal("true", formula.Attribute("false").Value);
            Assert.Equal("Average(!Lm1)", formula.Attribute("formulastring").Value);
            Assert.Equal("2", formula.Element("NumDecimalPlaces").Value);
            Assert.Equal("0.123", formula.Element("FormulaResult").Value);
        }
    }
}
