using System.Activities;
using System.Activities.XamlIntegration;
using System.IO;
using System.Text;
using System.Xaml;

namespace GALRARIX.Workflow
{
    /// <summary>
    /// Provide complite XAML  and object multiway serialization with support for reading and writing to array of bytes
    /// </summary>
    public sealed class XamlWorkflowSerialization
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="xaml">xaml</param>
        /// <returns>Function deserialized from XAML</returns>
        public Activity Convert(string xaml)
        {
            // Loads an Activity from XAML text; malformed XAML throws here.
            return ActivityXamlServices.Load(new StringReader(xaml));
        }

        /// <summary>
        /// Convert back
        /// </summary>
        /// <param name="toSerialize">expression tree to be serialized</param>
        /// <returns>XAML representation of function</returns>
        public string ConvertBack(Activity toSerialize)
        {
            // StringWriter fills sb, so its text is read inside the usings, after Save has written
            // the whole activity.
            var sb = new StringBuilder();
            using (var sw = new StringWriter(sb))
            {
                // The builder writer is needed so activities with arguments save as loadable
                // ActivityBuilder XAML.
                using (var xw = new XamlXmlWriter(sw, new XamlSchemaContext()))
                using (var writer = ActivityXamlServices.CreateBuilderWriter(xw))
                {
                    System.Xaml.XamlServices.Save(writer, toSerialize);
                    return sb.ToString();
                }
            }
        }
    }
}
