/*
 * Loads two cursor files embedded in the executing assembly and exposes them as static properties,
 * each loaded once when the type is initialized. _ResourceHelper builds a component resource URI,
 * and _LoadCursor wraps the returned stream in a Cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using System.Reflection;
using System.Globalization;


namespace BelleRo.NX.DataVisualizationControls
{
    internal static class DVCursors
    {
        private const string _GrabCursorResourcePath = @"/Resources/Cursors/grab.cur";
        private const string _CrossCursorResourcePath = @"/Resources/Cursors/cross.cur";

        /// <summary>
        /// Every read of Grab or Cross returns this same shared instance.
        /// </summary>
        private static readonly Cursor s_grabCursor = _LoadCursor(_GrabCursorResourcePath);
        private static readonly Cursor s_crossCursor = _LoadCursor(_CrossCursorResourcePath);

        public static Cursor Grab
        {
            get { return s_grabCursor; }
        }

        public static Cursor Cross
        {
            get { return s_crossCursor; }
        }

        private static Cursor _LoadCursor(string path)
        {
            StreamResourceInfo sri = _ResourceHelper(path);
            // When the lookup yields null, the cursor is null, so callers must handle a null
            // cursor.
            if (sri == null)
            {
                return null;
            }
            return new Cursor(sri.Stream);
        }

        private static StreamResourceInfo _ResourceHelper(string resourcePath)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string assemblyShortName = assembly.GetName().Name;

            // For an assembly named Charts, the grab path gives
            // "/Charts;component/Resources/Cursors/grab.cur".
            string uri = string.Format(CultureInfo.InvariantCulture,
                "/{0};component{1}", assemblyShortName, resourcePath);
            Uri resourceLocator = new Uri(uri, UriKind.Relative);

            return Application.GetResourceStream(resourceLocator);
        }
    }
}
