/*
 * Static font helpers: size limits, preset size lists, and lookups over the system's installed
 * font families. The regular/bold/italic family list is built from one InstalledFontCollection
 * captured at type initialization and is cached on first access. Fonts installed later therefore
 * show up only in IsFontInstalled, which queries a fresh collection on each call.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;

namespace SoftMaxPro.ViewController
{
    public static class Fonts
    {
        public const double MinFontSize = 1.0d;
        /// <summary>
        /// Inclusive range checked by IsValidFontSize. For example, 1.0 and 1638.0 pass while 0.5
        /// does not.
        /// </summary>
        public const double MaxFontSize = 1638.0d;

        private static readonly InstalledFontCollection InstalledFonts = new InstalledFontCollection();

        private static Collection<string> mValidRegularBoldItalicFontList;

        public static Collection<string> GetRegularBoldItalicFontList
        {
            get
            {
                if (mValidRegularBoldItalicFontList == null)
                {
                    mValidRegularBoldItalicFontList = GetValidRbiFontList(FontStyle.Bold | FontStyle.Italic);
                }
                return mValidRegularBoldItalicFontList;
            }
        }

        /// <summary>
        /// Keeps families that offer both the requested style and Regular. With Bold | Italic, the
        /// style check requires bold italic together, not either one alone.
        /// </summary>
        internal static Collection<string> GetValidRbiFontList(FontStyle style)
        {
            var fonts = new Collection<string>();
            var allWordFonts = InstalledFonts.Families
                .Where(fontFamily => fontFamily.IsStyleAvailable(style) && fontFamily.IsStyleAvailable(FontStyle.Regular));
            foreach (var fontFamily in allWordFonts)
            {
                fonts.Add(fontFamily.Name);
            }
            return fonts;
        }

        public static bool IsFontInstalled(string fontName)
        {
            var installedFonts = new InstalledFontCollection();
            FontFamily[] fontFamilies = installedFonts.Families;
            // Exact, case-sensitive comparison against the family name.
            return fontFamilies.Any(t => t.Name == fontName);
        }

        /// <summary>
        /// Returns a new 16-entry collection on every call, from 8 up to 72.
        /// </summary>
        public static Collection<int> FontSizeList()
        {
            var items = new Collection<int>();
            items.Add(8);
            items.Add(9);
            items.Add(10);
            items.Add(11);
            items.Add(12);
            items.Add(14);
            items.Add(16);
            items.Add(18);
            items.Add(20);
            items.Add(22);
            items.Add(24);
            items.Add(26);
            items.Add(28);
            items.Add(36);
            items.Add(48);
            items.Add(72);
            return items;
        }

        public static bool IsValidFontSize(double fontSize)
        {
            return fontSize >= MinFontSize && fontSize <= MaxFontSize;
        }

        /// <summary>
        /// A shorter preset list, 8 through 24, also rebuilt on each read so callers may modify it
        /// freely.
        /// </summary>
        public static Collection<int> FontSize
        {
            get
            {
                var items = new Collection<int>();
                items.Add(8);
                items.Add(9);
                items.Add(10);
                items.Add(11);
                items.Add(12);
                items.Add(14);
                items.Add(16);
                items.Add(18);
                items.Add(20);
                items.Add(22);
                items.Add(24);
                return items;
            }
        }
    }
}
