/*
 * Turns a toolbox item into an icon brush for display. For a template factory, it first tries the
 * factory type's own metadata bitmap and otherwise uses the type of the activity the factory
 * creates. Types from assemblies named System.Activities* are looked up by name in the built-in
 * icon dictionary. Other types are looked up by their metadata bitmap. Any miss falls back to the
 * generic leaf icon. Bitmaps are converted to WPF brushes through a GDI handle that is freed right
 * away.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Activities.Presentation;
using System.Activities.Presentation.Toolbox;
using Bitmap = System.Drawing.Bitmap;

namespace GALRARIX.Workflow.Presentation.Converters
{
    internal class ToolboxItemConverter : FrameworkBridgedValueConverterBase
    {
        private const string BuildInResourceUriPath = @"pack://application:,,,/System.Activities.Presentation;component/themes/icons.windowsapp.xaml";
        private const string BuildInResourceUriPath2 = @"pack://application:,,,/System.Activities.Presentation;component/themes/Icons.Default.xaml ";

        /// <summary>
        /// Static, but every constructor assigns a fresh Lazy, so the dictionary loads on the first
        /// BuildInResource access after the latest construction.
        /// </summary>
        private static Lazy<ResourceDictionary> _iconsDict;

        public ToolboxItemConverter()
        {
            _iconsDict = new Lazy<ResourceDictionary>(
                () => new ResourceDictionary { Source = new Uri(BuildInResourceUriPath2) });
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null until metadata has been bound, even for built-in activity types that
            // would not need it.
            if (DesignerMetadata == null)
            {
                return null;
            }

            var item = value as ToolboxItemWrapper;
            if (item == null)
            {
                return null;
            }

            Type type = item.Type;
            return ExtractIconResource(type);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private ResourceDictionary BuildInResource
        {
            get
            {
                return _iconsDict.Value;
            }
        }

        private object ExtractIconResource(Type type)
        {
            object imageBrush = null;

            var checkTyp = type;
            // Template factories need a public parameterless constructor here, or Activator
            // throws.
            if (checkTyp.GetInterfaces().Any(t => t == typeof(IActivityTemplateFactory)))
            {
                var factory = (IActivityTemplateFactory)Activator.CreateInstance(checkTyp);
                // A bitmap registered for the factory type itself takes priority over the icon of
                // the activity it creates.
                if ((imageBrush = CreateIconBrushFromMetadata(checkTyp)) != null)
                {
                    return imageBrush;
                }

                // Builds a throwaway activity only to learn its runtime type for the lookups
                // below.
                checkTyp = factory.Create(null).GetType();
            }

            // A prefix match, so any assembly whose full name starts with System.Activities is
            // treated as built-in, including System.Activities.Presentation.
            if (checkTyp.Assembly.FullName.StartsWith("System.Activities"))
            {
                imageBrush = ExtractBuildInActivityIconResource(checkTyp);
            }
            else if (ActivityDesignerMetadatas != null)
            {
                imageBrush = CreateIconBrushFromMetadata(checkTyp);
            }

            if (imageBrush == null)
            {
                // Final fallback, so a non-null brush is returned whenever the dictionary holds
                // this key.
                imageBrush = BuildInResource["GenericLeafActivityIcon"];
            }

            return imageBrush;
        }

        private object CreateIconBrushFromMetadata(Type type)
        {
            // Matches only the exact type, so a closed generic type needs its own metadata entry.
            var designerMetadata = ActivityDesignerMetadatas.FirstOrDefault(metadata => metadata.ActivityType == type);
            if (designerMetadata != null && designerMetadata.ToolboxBitmap != null)
            {
                return CreateBrushFromBitmap(designerMetadata.ToolboxBitmap);
            }
            return null;
        }

        private static Brush CreateBrushFromBitmap(Bitmap bitmap)
        {
            // GetHbitmap allocates a GDI handle that the finally block must release with
            // DeleteObject once the bitmap source has been created, or each call leaks a handle.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return new ImageBrush(
                Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions()));
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private object ExtractBuildInActivityIconResource(Type type)
        {
            // Generic types use their open definition's name, so ForEach<string> is looked up as
            // ForEach`1.
            string name = type.IsGenericType ? type.GetGenericTypeDefinition().Name : type.Name;
            string iconResourceName = GetResourceName(name);
            // A missing key returns null so that the caller applies the generic icon.
            if (!BuildInResource.Contains(iconResourceName))
            {
                return null;
            }

            return BuildInResource[iconResourceName];
        }

        /// <summary>
        /// Keeps the part after the last dot, cuts the generic arity and appends "Icon" unless
        /// already present; for example "ForEach`1" becomes "ForEach", then "ForEachIcon", while
        /// "Sequence" becomes "SequenceIcon".
        /// </summary>
        private string GetResourceName(string typeName)
        {
            string resourceName = typeName;

            resourceName = resourceName.Split('.').Last();
            resourceName = resourceName.Split('`').First();
            if (!resourceName.EndsWith("Icon"))
            {
                resourceName += "Icon";
            }
            return resourceName;
        }

        private static readonly object Key = new object();
    }

}
