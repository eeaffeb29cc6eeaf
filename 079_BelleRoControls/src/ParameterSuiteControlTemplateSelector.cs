using System;
using System.Windows.Controls;
using BelleRo.Utilities.Parameters;

namespace BelleRo.Controls
{
    // REFERENCE (Removed): http://msdn2.microsoft.com/en-us/library/system.windows.controls.datatemplateselector.selecttemplate.aspx
    /// <summary>
    /// Selects the proper DataTemplate for a given parameter suite, based on the receiving parameter type.
    /// </summary>
    public class ParameterSuiteControlTemplateSelector : DataTemplateSelector
    {
        public System.Windows.DataTemplate NumericParameterTemplate { get; set; }
        public System.Windows.DataTemplate StringParameterTemplate { get; set; }
        public System.Windows.DataTemplate ParameterSuiteTemplate { get; set; }
        public System.Windows.DataTemplate DefaultTemplate { get; set; }


        #region DataTemplateSelector methods

        // Each data template resource is an instance of a DataTemplate.
        // For the parameters, it will also have a dependency property,
        // called Header, to which the data binding to the list item will
        // be attached. For widget owners, it will only have Owner property.

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (item != null )
            {
                // Int and double share one numeric template; a null value falls back to the first
                // generic type argument.
                if ( item is ValueParameter )
                {
                    var parameter = item as ValueParameter;
                
                    System.Type valueType = null;
                
                    if ( parameter.Value != null )
                    {
                        valueType = parameter.Value.GetType();
                    }
                    else
                    {
                        System.Type[] args = item.GetType().GetGenericArguments();
                        if ( args.Length > 0 )
                        {
                            valueType = args[0];
                        }
                    }

                    if ( valueType == typeof(int)||valueType == typeof(double))
                    {
                        return NumericParameterTemplate;
                    }

                    if ( valueType == typeof(string) )
                    {
                        return StringParameterTemplate;
                    }
                }
            
                // Checked after ValueParameter; a ParameterSuite matched there and given a
                // template would never reach this check.
                if ( item is ParameterSuite )
                {
                    return ParameterSuiteTemplate;
                }
            }

            return DefaultTemplate;
        }

        #endregion

    }
}
