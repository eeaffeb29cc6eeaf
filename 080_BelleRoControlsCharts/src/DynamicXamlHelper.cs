/*
 * Builds a WPF ControlTemplate from XAML text at run time. CreateTemplate fills a composite format
 * string with its parameters. _LoadControl then parses the result with XamlReader, under a parser
 * context that already maps the default and x namespaces, and casts the root object to the
 * requested type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Globalization;
using System.IO;
using System.Text;



namespace BelleRo.Controls.Charts
{
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Used by Pellalin")]
	internal class DynamicXamlHelper
    {
        #region Private Const Fields

        private const string presentationNs = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string xamlNsPrefix = "x";
        private const string xamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";

        #endregion //Private Const Fields

        #region Public Static Methods

        /// <summary>
        /// Creates the template.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="parameters">The parameters.</param>
        public static ControlTemplate CreateTemplate(string format, params object[] parameters)
        {
            // The invariant culture makes numeric parameters format with '.' whatever the UI
            // culture is. Any literal braces the XAML needs, such as markup extensions, must be
            // written as {{ and }} in format, or string.Format treats them as placeholders.
            string xaml = string.Format(CultureInfo.InvariantCulture,
                format, parameters);
            ControlTemplate template = _LoadControl<ControlTemplate>(xaml);
            return template;
        }

        #endregion // Public Static Methods

        #region Private Static Methods

        /// <summary>
        /// Loads the specified XAML.
        /// </summary>
        /// <param name="xaml">The XAML.</param>
        private static T _LoadControl<T>(string xaml) 
        {
            object myObject;

            using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(xaml)))
            {
                ParserContext context = new ParserContext();
                // Mapping the empty prefix and x here lets the XAML omit xmlns declarations on its
                // root element.
                context.XmlnsDictionary.Add(string.Empty, presentationNs);
                context.XmlnsDictionary.Add(xamlNsPrefix, xamlNs);

                myObject = XamlReader.Load(stream, context) ;
            }

            // The cast throws InvalidCastException when the XAML's root element is not a T.
            return (T)myObject;
        }
        #endregion // Private Static Methods
    }
}
