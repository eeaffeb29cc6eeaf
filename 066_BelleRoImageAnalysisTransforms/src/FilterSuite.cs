/*
 * Keeps an ordered set of filter parameters and carries them to and from XML. ToXml wraps each
 * filter in an InnerItem block tagged with its FilterType name, then lets the filter write its own
 * content inside. FromXml reverses this: it clears the suite, and for each InnerItem element
 * builds a filter of the named type with placeholder values, adds it, and lets that filter read
 * the element's first child. CopyValuesFrom reuses both paths by writing the source to an XML
 * string and reading it back.
 */
namespace BelleRo.ImageAnalysis.Transforms
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.Linq;
    using BelleRo.Utilities.Parameters;
    using BelleRo.Utilities.Transforms;

    /// <summary>
    /// FilterMaskInputParameters registers one instance through AddParameter, and
    /// FilterMaskTransform walks its items when deciding which objects pass.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class FilterSuite : ParameterSuite
    {
        /// <summary>
        /// Constant to use for the xml prologue for the filtersuite
        /// </summary>
        private const string _FilterSuitePrologue = "FilterSuite";

        /// <summary>
        /// Constant to use for the xml prologue for the concrete item
        /// </summary>
        private const string _SimpleFilterPrologue = "InnerItem";

        /// <summary>
        /// Constant to use for the xml attribute for the filter type
        /// </summary>
        private const string _FilterTypeAttribute = "FilterType";

        public FilterSuite()
            : base(_FilterSuitePrologue)
        {
        }

        /// <summary>
        /// Taking only SimpleFilter means every item added here is written by ToXml in the
        /// InnerItem form that FromXml can rebuild.
        /// </summary>
        public void Add(SimpleFilter filter)
        {
            this.AddParameter(filter);
        }

        /// <summary>
        /// Declared with new, so a call through a ParameterSuite reference binds to the base
        /// method; both routes end in base.Clear.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
        }

        public override void ToXml(XmlWriter xmlWriter)
        {
            // For a filter, the epilogue is the same - only the prologue changes...
            this.ToXmlPrologue(xmlWriter, _FilterSuitePrologue);
            // Items that are not SimpleFilter are written with their own ToXml and no InnerItem
            // wrapper; null items are skipped.
            foreach (var item in this)
            {
                var filterItem = item as SimpleFilter;
                if (filterItem != null)
                {
                    // Write the outer block
                    this.ToXmlPrologue(xmlWriter, _SimpleFilterPrologue);
                    // The enum member name is written here and parsed back with Enum.TryParse in
                    // FromXml, so renaming a ConfigureFilterType member stops saved suites from
                    // loading that filter.
                    xmlWriter.WriteAttributeString(_FilterTypeAttribute, filterItem.FilterType.ToString());

                    // Now write the inner block
                    filterItem.ToXml(xmlWriter);
                    ParameterSuite.ToXmlEpilogue(xmlWriter);
                }
                else if (item != null)
                {
                    item.ToXml(xmlWriter);
                }
            }

            // Closes the outer FilterSuite block opened by the first prologue.
            ParameterSuite.ToXmlEpilogue(xmlWriter);
        }

        public override void FromXml(XElement xmlElement)
        {
            // Clearing first makes loading replace the current filters instead of appending to
            // them.
            this.Clear();

            // Move past the prologue
            this.FromXmlPrologue(xmlElement, _FilterSuitePrologue);

            // Loop through the children... create filters
            foreach (XElement node in xmlElement.Elements("parameterItem"))
            {
                // For each concrete item that needs to be handled differently
                var itemTypeValue = node.Attribute("itemType");
                // Elements with no itemType, or any itemType other than InnerItem, are ignored.
                if (itemTypeValue != null && itemTypeValue.Value == _SimpleFilterPrologue)
                {
                    var filterTypeValue = node.Attribute(_FilterTypeAttribute);
                    if (filterTypeValue != null)
                    {
                        // Get the type attribute
                        ConfigureFilterType parsedValue;
                        // A FilterType value that does not parse is skipped without error.
                        if (Enum.TryParse(filterTypeValue.Value, out parsedValue))
                        {
                            // based on the type create the correct type of IFilter
                            SimpleFilter currentFilter;
                            switch (parsedValue)
                            {
                                case ConfigureFilterType.MinFilter:
                                    // Column name and values here are placeholders; FromXml below
                                    // overwrites them, e.g. the range filter starts at 0.0 to 1.0
                                    // until read.
                                    currentFilter = new MinFilter<double>(string.Empty, ColumnSource.Measurement, 0.0, true);
                                    break;

                                case ConfigureFilterType.MaxFilter:
                                    currentFilter = new MaxFilter<double>(string.Empty, ColumnSource.Measurement, 0.0, true);
                                    break;

                                case ConfigureFilterType.RangeFilter:
                                    currentFilter = new RangeFilter<double>(string.Empty, ColumnSource.Measurement, 0.0, 01.0, true);
                                    break;

                                case ConfigureFilterType.MatchFilter:
                                    currentFilter = new MatchFilter<double>(string.Empty, ColumnSource.Measurement, 0.0, true);
                                    break;

                                case ConfigureFilterType.NullDataFilter:
                                    currentFilter = new NullDataFilter(string.Empty, ColumnSource.Measurement, true);
                                    break;

                                default:
                                    throw new NotImplementedException("FromXML does not support the supplied filter type");
                            }

                            // Added before its values are read, so if the filter's FromXml throws,
                            // the suite still holds the placeholder.
                            this.Add(currentFilter);

                            // The current xml element - should have one child; the type of the filter
                            foreach (XElement interiorParameter in node.Elements())
                            {
                                // Only the first child element is read; the break stops the loop.
                                // With no child, the placeholder values stay.
                                currentFilter.FromXml(interiorParameter);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // An InnerItem without a FilterType attribute is handed to the base class
                        // reader.
                        this.ParameterFromXml(node);
                    }
                }
            }
        }

        public override void CopyValuesFrom(IParameterBase sourceItem)
        {
            this.Clear();

            var sourceBuilder = new System.Text.StringBuilder();
            // Disposing the writer at the end of the using block flushes its output into the
            // builder before the string is read.
            using (XmlWriter tempWriter = XmlWriter.Create(sourceBuilder))
            {
                sourceItem.ToXml(tempWriter);
            }

            var strToParse = sourceBuilder.ToString();
            // The parsed root is the outer FilterSuite element, matching what FromXml expects to
            // step past.
            var newRoot = XElement.Parse(strToParse);
            this.FromXml(newRoot);
        }
    }
}
