/*
 * Chooses the data template for a parameter item by a fixed order of type tests, so an item
 * matching several tests gets the template of the first. Specific parameter types are checked
 * first. Then any value parameter is sorted by the type of its value, or by the generic argument
 * of its class when the value is null. Finally, any item with a SelectedParameter property gets
 * the selectable collection template. A null item, or one matching none of these, gets
 * DefaultTemplate, and a template property that was never set yields null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using BelleRo.Utilities.Parameters;
using BelleRo.Utilities.Parameters.Windows;

namespace BelleRo.Controls
{
	// REFERENCE (Removed): http://msdn2.microsoft.com/en-us/library/system.windows.controls.datatemplateselector.selecttemplate.aspx
    /// <summary>
    /// Selects the proper DataTemplate for a given parameter, based on the receiving item's type.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "StyleCop.CSharp mis-read a special attribute tag. Filed bug report at http://stylecop.codeplex.com/WorkItem/View.aspx?WorkItemId=2371")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public class ParameterControlTemplateSelector : DataTemplateSelector
    {
        public DataTemplate IntegerTemplate { get; set; }
        public DataTemplate DoubleTemplate { get; set; }
        public DataTemplate StringTemplate { get; set; }
        public DataTemplate PathTemplate { get; set; }
        public DataTemplate BooleanTemplate { get; set; }
		public DataTemplate EnumeratorTemplate { get; set; }
		public DataTemplate CommandParameterTemplate { get; set; }
        public DataTemplate TimePeriodParameterTemplate { get; set; }
        public DataTemplate SelectableCollectionParameterTemplate { get; set; }
        public DataTemplate SelectableStringCollectionParameterTemplate { get; set; }
        public DataTemplate DefaultTemplate { get; set; }


        #region DataTemplateSelector methods

        // Each data template resource is an instance of a DataTemplate.
        // For the parameters, it will also have a dependency property,
        // called Header, to which the data binding to the list item will
        // be attached. For widget owners, it will only have Owner property.

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null )
            {
                // Tested before everything else, so this exact generic type gets its own template
                // even if it would also fit a later test.
                if ( item is SelectableCollectionParameter<ValueParameter<string>> )
                {
                    return SelectableStringCollectionParameterTemplate;
                }
                if ( item is IEnumParameter )
                {
                    return EnumeratorTemplate;
                }
                // Tested before ValueParameter<string>, so an item that is both gets PathTemplate.
                if ( item is PathParameter )
                {
                    return PathTemplate;
                }
                if ( item is ValueParameter<string> )
                {
                    return StringTemplate;
                }
                if ( item is CommandParameter )
                {
                    return CommandParameterTemplate;
                }
                if ( item is TimePeriodParameter )
                {
                    return TimePeriodParameterTemplate;
                }

				
                var parameter = item as IValue;
                // The item must implement IValue and derive from ParameterBase; other items skip
                // straight to the SelectedParameter check.
                if (parameter != null && parameter is ParameterBase)
                {
                    Type valueType = null;

                    if (parameter.Value != null)
                    {
                        valueType = parameter.Value.GetType();
                    }
                    else
                    {
                        // With a null value, the first generic argument decides. For example, a
                        // ValueParameter<double> holding null yields double and so DoubleTemplate.
                        // A non-generic item with a null value matches none of the checks below.
                        var args = item.GetType().GetGenericArguments();
                        if (args.Length > 0)
                        {
                            valueType = args[0];
                        }
                    }

                    // The boxed value's runtime type is used, so a value of any type other than
                    // these four falls through.
                    if (valueType == typeof(int))
                    {
                        return IntegerTemplate;
                    }

                    if (valueType == typeof(double))
                    {
                        return DoubleTemplate;
                    }

                    if (valueType == typeof(string))
                    {
                        return StringTemplate;
                    }

                    if (valueType == typeof(bool))
                    {
                        return BooleanTemplate;
                    }
                }

                // GetProperty finds only a public property with this exact name, checked on any
                // item that reached this point.
                if (item.GetType().GetProperty("SelectedParameter") != null)
                {
                    return SelectableCollectionParameterTemplate;
                }
            }

            return DefaultTemplate;
        }

        #endregion

    }
}
