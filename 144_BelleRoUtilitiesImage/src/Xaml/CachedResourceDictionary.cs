using System;
using System.Collections.Generic;
using System.Windows;

namespace BelleRo.Utilities.Xaml
{
    /// <summary>
    /// A resource dictionary that loads each Source once per process: later dictionaries with the
    /// same Source merge the first one instead of loading it again.
    /// </summary>
    public class CachedResourceDictionary : ResourceDictionary
    {
        private static readonly Dictionary<Uri, ResourceDictionary> s_cache = new Dictionary<Uri, ResourceDictionary>();

        private Uri _source;

        public new Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                ResourceDictionary cached;
                if (s_cache.TryGetValue(value, out cached))
                {
                    MergedDictionaries.Add(cached);
                }
                else
                {
                    base.Source = value;
                    s_cache.Add(value, this);
                }
            }
        }
    }
}
