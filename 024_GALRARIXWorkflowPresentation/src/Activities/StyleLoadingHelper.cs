/*
 * Looks up a WPF Style by key in a XAML resource dictionary at a relative component URI, and
 * caches it after the first successful lookup.
 */
using System;
using System.Windows;

namespace GALRARIX.Workflow.Presentation.Activities
{
    public sealed class StyleLoadingHelper
    {
        private Style _style;
         
        public StyleLoadingHelper(string styleKeyName)
        {
            StyleKeyName = styleKeyName;
            UriResourceLocation = new Uri("GALRARIX.Workflow.Presentation;component/Activities/ResourceDictionary.xaml", UriKind.Relative);
        }

        public Uri UriResourceLocation { get; set; }

        public string StyleKeyName { get; private set; }

        public Style GetStyle()
        {
            // Registers a generic parser for the pack scheme when none is known yet, before the
            // dictionary's Source URI is assigned below.
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }

            // Once a Style is cached, later changes to UriResourceLocation have no effect.
            if (_style == null)
            {
                var resourceDictionary = new ResourceDictionary()
                {
                    Source = UriResourceLocation
                };

                // A missing key gives null, which is not cached, so the next call loads the
                // dictionary again; a non-Style value makes the cast throw.
                _style = (Style)resourceDictionary[StyleKeyName];
            }

            return _style;
        }
    }
}
