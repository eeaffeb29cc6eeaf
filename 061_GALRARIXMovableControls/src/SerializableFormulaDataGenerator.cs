/*
 * Turns a formula's name, texts, display options and font settings into one XML "formula" element
 * and returns it as the Base64 of its UTF-8 bytes. The name, description, comments, formula string
 * and result are written as attributes or elements after each C0 control character that XML
 * refuses is replaced by "X". Tab, line feed and carriage return are kept.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Media;

namespace GALRARIX.MovableControls
{
    public class SerializableFormulaDataGenerator
    {
        private const string FormulaLabel = "formula";
        private const string FormulaName = "name";
        private const string DescriptionText = "description";
        private const string CommentText = "comments";
        /// <summary>
        /// This is the attribute name under which hideName is stored, so a reader looks for an
        /// attribute called "false" whose value is "true" or "false".
        /// </summary>
        private const string HideNameLabel = "false";
        private const string FormulaString = "formulastring";
        private const string UseSignificantDigits = "UseSigFigs";
        private const string NumberOfSignificatnDigits = "NumSigFigs";
        private const string UseDecimalPlaces = "UseDecimalPlaces";
        private const string NumbeOfDecimalPlaces = "NumDecimalPlaces";
        private const string UseScientificNotation = "UseScientificNotation";
        private const string UseIntellisense = "UseIntellisense";
        private const string FontWeight = "FontWeight";
        private const string FontStyle = "FontStyle";
        private const string FontFamily = "FontFamily";
        private const string Foreground = "Foreground";
        private const string TextDecoration = "TextDecoration";
        private const string FontSize = "FontSize";
        private const string FormulaResult = "FormulaResult";
        // The control characters XML refuses: all of C0 but tab, LF and CR.
        private const string ControlCharacters = "[\0-\u0008\u000B\u000C\u000E-\u001F]";

        /// <summary>
        /// The name and formula go straight into Regex.Replace, so they must not be null, or it
        /// throws ArgumentNullException. Description, comments and result may be null.
        /// significantFigure and decimalPlaces, being bytes, are limited to 0 to 255.
        /// </summary>
        public static string GetFormulaAsSerializableContent(string name, string description, string comments, bool hideName, string formula,
            bool isSignificantFigures, byte significantFigure, bool isDecimalPlaces, byte decimalPlaces, bool isScientificNotation,
            bool enableIntellisense, string result, string fontWeight, string fontStyle, string fontFamily, string foreground,
            string textDecorationCollection, double fontSize)
        {
            string sanitiziedName = Regex.Replace(name, ControlCharacters, "X");
            // A null or empty value becomes "" here, so the attribute is written with an empty
            // value rather than failing.
            string sanitiziedComments = String.IsNullOrEmpty(comments) ? "" : Regex.Replace(comments, ControlCharacters, "X");
            string sanitiziedDescription = String.IsNullOrEmpty(description) ? "" : Regex.Replace(description, ControlCharacters, "X");

            // LINQ to XML writes the bools as "true" or "false" and the bytes as decimal numbers.
            // It writes fontSize through XmlConvert, so 12.5 stays "12.5" in any culture. A null
            // result or font string gives an empty element.
            string formulaContent = new XElement(FormulaLabel,
                                    new XAttribute(FormulaName, sanitiziedName), 
                                    new XAttribute(DescriptionText, sanitiziedDescription ?? string.Empty),
                                    new XAttribute(CommentText, sanitiziedComments ?? string.Empty), 
                                    new XAttribute(HideNameLabel, hideName),
                                    new XAttribute(FormulaString, Regex.Replace(formula, ControlCharacters, "X")),
                                    new XElement(UseSignificantDigits, isSignificantFigures),
                                    new XElement(NumberOfSignificatnDigits, significantFigure), 
                                    new XElement(UseDecimalPlaces, isDecimalPlaces),
                                    new XElement(NumbeOfDecimalPlaces, decimalPlaces), 
                                    new XElement(UseScientificNotation, isScientificNotation),
                                    new XElement(UseIntellisense, enableIntellisense), 
                                    new XElement(FormulaResult, result == null ? null : Regex.Replace(result, ControlCharacters, "X")),
                                    new XElement(FontWeight, fontWeight),
                                    new XElement(FontStyle, fontStyle),
                                    new XElement(FontFamily, fontFamily),
                                    new XElement(Foreground, foreground),
                                    new XElement(TextDecoration, textDecorationCollection),
                                    new XElement(FontSize, fontSize)).ToString();
            // Base64 turns the indented XML text into plain ASCII, with no markup characters.
            // Decoding it takes the reverse order: Base64 to bytes, UTF-8 to text, then parse the
            // XML.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(formulaContent));
        }
    }
}
