/*
 * Serves lookups from two places: strings come from the library's resx, and brushes come from a
 * XAML dictionary that is loaded once by the static initializer.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using GALRARIX.SoftMaxPro.CommonWpfLibrary.Properties;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Used to address resources helper.
    /// </summary>
    public static  class XamlResourceHelper
    {
        static string xamlLocation = @"/GALRARIX.SoftMaxPro.CommonWpfLibrary;component/Resources/BrushColorResources.xaml";
        /// <summary>
        /// The dictionary loads the first time the class is used. If the XAML is not a
        /// ResourceDictionary, the field is null and every brush lookup throws.
        /// </summary>
        static ResourceDictionary resourceDictionary = Application.LoadComponent(new Uri(xamlLocation, System.UriKind.Relative)) as ResourceDictionary;

        public static string GetString(string resourceName)
        {
            // Returns null when no string exists with that name.
            return Resources.ResourceManager.GetString(resourceName);
        }

        public static SolidColorBrush GetBrushColor(string resourceName)
        {
            // A missing key, or a brush that is not a SolidColorBrush, yields null.
            return resourceDictionary[resourceName] as SolidColorBrush;
        }

        public static Brush GetBrush(string resourceName)
        {
            return resourceDictionary[resourceName] as Brush;
        }


    }
}
