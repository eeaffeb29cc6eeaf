/*
 * Pairs a component ID and error code with its text for the error registry. Converts to and from
 * the Error element of an .errxml file, which has ErrorCode and ComponentID attributes plus an
 * ErrorText child.
 */
using System.Xml.Linq;

namespace GALRARIX.CommonComponents.ErrorHandling
{
    ///<summary>
    /// An error registration including the componentName , txt describing
    ///</summary>
    class ComponentErrorRegistration : ComponentError, IRegisteredError
    {
        public ComponentErrorRegistration(string sComponentID, int code, string errorText)
            : base(sComponentID, code)
        {
            ErrorText = errorText;
        }

        /// <summary>
        /// A missing attribute or child makes .Value throw NullReferenceException; a null element
        /// leaves the success defaults and null text.
        /// </summary>
        public ComponentErrorRegistration(XElement xElement)
        {
            if (xElement != null)
            {
                ErrorID = System.Convert.ToInt32(xElement.Attribute("ErrorCode").Value);
                ErrorText = xElement.Element("ErrorText").Value;
                ComponentID = xElement.Attribute("ComponentID").Value;
            }
        }

        public XElement xElement
        {
            get
            {
                return
                    new XElement("Error",
                        new XAttribute("ErrorCode", ErrorID),
                        new XAttribute("ComponentID", ComponentID),
                        new XElement("ErrorText", ErrorText)
                        );
            }
        }

        public string ErrorText { get; protected set; }
    }
}
