using System.Xml;
using System.Xml.Linq;

namespace BelleRo.Utilities.Parameters
{
    /// <summary>
    /// Parameter without a value that marks access to the state of a component.
    /// Only its id is serialized.
    /// </summary>
    public class StateAccessParameter : ParameterBase
    {
        /// <summary>
        /// Key entry for serialization
        /// </summary>
        private const string xmlKeyName = "stateAccess";

        /// <summary>
        /// Uses the same default facets as the other parameter factories.
        /// </summary>
        public static StateAccessParameter Create(ParameterSuite container, string id)
        {
            return Create(container, id, Facets.Modifiable | Facets.Visible | Facets.Available | Facets.Overridable);
        }

        public static StateAccessParameter Create(ParameterSuite container, string id,
                                                  Facets facets)
        {
            return new StateAccessParameter(container, id, facets);
        }

        private StateAccessParameter(ParameterSuite container, string id, Facets facets)
            : base(container, id, string.Empty, string.Empty, facets)
        {
        }
        /// <summary>
        /// Only the element with its id is written, because the parameter has no value.
        /// </summary>
        public override void ToXml(XmlWriter xmlWriter)
        {
            if (ToXmlPrologue(xmlWriter, xmlKeyName))
            {
                ToXmlEpilogue(xmlWriter);
            }
        }

        public override void FromXml(XElement xmlElement)
        {
            FromXmlPrologue(xmlElement, xmlKeyName);
        }

        public override void FromXml(XElement xmlElement, string newID)
        {
            FromXmlPrologue(xmlElement, xmlKeyName, newID);
        }

        /// <summary>
        /// There is no value to copy, so this is a no-op and never fails.
        /// </summary>
        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            //Can always copy a state struct
        }
    }
}
